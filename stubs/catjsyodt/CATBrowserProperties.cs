// Stands in for the host's browser properties: one shared object per user agent string, kept for the requests built with it.
namespace com.quavanex.catjsystem.catjsyodt;

using System.Collections.Generic;

public class CATBrowserProperties {
    private static readonly Dictionary<string, CATBrowserProperties> _known = new Dictionary<string, CATBrowserProperties>();
    private readonly string _userAgent;

    private CATBrowserProperties(string iUserAgent) { _userAgent = iUserAgent; }

    public static CATBrowserProperties get(string iUserAgent) {
        string key = iUserAgent ?? "";
        lock (_known) {
            if (!_known.TryGetValue(key, out CATBrowserProperties p)) _known[key] = p = new CATBrowserProperties(key);
            return p;
        }
    }

    public override string ToString() { return _userAgent; }
}
