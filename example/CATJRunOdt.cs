// CATJRunOdt - stands in for the host's ODT runner that the generated FunctionTests/TestCases/*.sh scripts call:
//   CATJRunOdt [-DODTEnv=A,B] [-DdatabaseName=file] [-Duser=login] <class> [arguments]
// It reads the -D options, makes the session (environment folder and name from the variables CATEnvDir and
// CATEnvName, input folder from ADL_ODT_IN, temp folder from ADL_ODT_TMP), checks the ODT init services and the
// database named, switches PO to $ADL_ODT_TMP/po.xml when there is one, creates the named CATIOdt class, runs it
// and ends with its result.
using System;
using System.Collections.Generic;
using com.quavanex.catjsystem;
using com.quavanex.catjsystem.catjsyenv;
using com.quavanex.catjsystem.catjsyodt;
using com.quavanex.catjsystem.catjsyprocess;

public static class CATJRunOdt
{
    public static int main(string[] iArgs)
    {
        Dictionary<string, string> options = new Dictionary<string, string>();
        int i = 0;
        for (; i < iArgs.Length && iArgs[i].StartsWith("-D"); i++)
        {
            int eq = iArgs[i].IndexOf('=');
            if (eq < 0) options[iArgs[i].Substring(2)] = "";
            else options[iArgs[i].Substring(2, eq - 2)] = iArgs[i].Substring(eq + 1);
        }
        if (i >= iArgs.Length)
        {
            Console.Error.WriteLine("Usage: CATJRunOdt [-Dname=value ...] <class> [arguments]");
            return 1;
        }
        string className = iArgs[i];
        string[] args = iArgs[(i + 1)..];
        string input = Environment.GetEnvironmentVariable("ADL_ODT_IN") ?? ".";
        string tmp = Environment.GetEnvironmentVariable("ADL_ODT_TMP");
        try
        {
            string envDir = Environment.GetEnvironmentVariable("CATEnvDir");
            if (envDir != null) CATEnvironment.setDirectory(envDir);
            CATEnvironment env = new CATEnvironment(Environment.GetEnvironmentVariable("CATEnvName") ?? "Default");
            string user = options.GetValueOrDefault("user") ?? Environment.UserName;
            CATSession session = new CATSession(env, user, null);
            CATIOdtSupport support = new CATIOdtSupport(session, input, Console.Out);
            support.printTrace("## CATJRunOdt " + className + " in environment " + env.getName() + " as " + user);
            if (options.TryGetValue("ODTEnv", out string services))
            {
                CATOdtInitManager mgr = (CATOdtInitManager)CATServerManager.getServer(env, "CATJsyOdtInit");
                foreach (string s in services.Split(','))
                {
                    if (Array.IndexOf(mgr.getInitServiceNames(), s) < 0)
                    {
                        support.printTrace("Unknown ODT init service " + s);
                        return 1;
                    }
                    support.printTrace("## ODT init service " + s + ": " + (mgr.getInitServiceDescription(s) ?? "no desc."));
                }
            }
            if (options.TryGetValue("databaseName", out string db))
            {
                if (!System.IO.File.Exists(System.IO.Path.Combine(input, db)))
                {
                    support.printTrace("Database " + db + " not found in " + input);
                    return 1;
                }
                support.printTrace("## Database " + db);
            }
            string po = tmp == null ? null : System.IO.Path.Combine(tmp, "po.xml");
            if (po != null && System.IO.File.Exists(po)) session.getPO().switchODTMode(po, env);
            Type type = com.quavanex.catjdialog.CATLayout.findType(className);
            if (type == null || !typeof(CATIOdt).IsAssignableFrom(type))
            {
                support.printTrace("No ODT class " + className);
                return 1;
            }
            int rc = ((CATIOdt)Activator.CreateInstance(type)).run(support, args);
            support.printTrace("## " + className + " ended with " + rc);
            return rc;
        }
        catch (Exception e)
        {
            com.ms.vjsharp.lang.ThrowableWrapper.wrapThrowable(e).printStackTrace();
            return 1;
        }
    }
}
