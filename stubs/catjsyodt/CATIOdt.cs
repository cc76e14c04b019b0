// Stands in for the host's ODT (automated function test) entry point: the class CATJRunOdt creates and runs.
namespace com.quavanex.catjsystem.catjsyodt;

public interface CATIOdt {
    /// <summary>Runs the test with the runner's support and the arguments after the class name; the result is the test's return code.</summary>
    int run(CATIOdtSupport iSupport, string[] iArgs);
}
