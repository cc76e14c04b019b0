// Stands in for the host's Base64 helper (catjsysso.CATBase64Utils): Base64 text to Java bytes.
namespace com.quavanex.catjsystem.catjsysso
{
    public class CATBase64Utils
    {
        /// <summary>Decodes Base64 text; null gives null, text that is not Base64 raises FormatException.</summary>
        public static sbyte[] decode(string iText)
        {
            if (iText == null) return null;
            return (sbyte[])(System.Array)System.Convert.FromBase64String(iText.Trim());
        }
    }
}
