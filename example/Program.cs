// The host's console: makes the session for an environment, then sends each typed line as one
// user action to the `html` servlet (or, for a URL, to the servlet it names) and prints the answer.
// Start: dotnet run --project example -- <envFolder> <envName> [user]
using System;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem;
using com.quavanex.catjsystem.catjsyenv;
using com.quavanex.catjsystem.catjsyprocess;

class Program
{
    static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "CATJRunOdt") return CATJRunOdt.main(args[1..]);
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- <envFolder> <envName> [user]");
            return 1;
        }
        CATEnvironment.setDirectory(args[0]);
        CATSession session = new CATSession(new CATEnvironment(args[1]), args.Length > 2 ? args[2] : Environment.UserName, null);
        CATServletManager manager = CATServletManager.getServletManager(session);
        string window = "Main";
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit" || line == "exit") break;
            Console.WriteLine("> " + line);
            if (line.StartsWith("window ")) { window = line.Substring(7).Trim(); line = "show"; }
            object[] r = line.StartsWith("/") || line.Contains("://")
                ? CATServletManager.CATHostRequest.fromURL(line)
                : new object[] { "html", "/" + window, new CATServletManager.CATHostRequest("/html/" + window, CATHtmlServlet.parse(line)) };
            CATServletManager.CATHostRequest request = (CATServletManager.CATHostRequest)r[2];
            manager.service(session, (string)r[0], (string)r[1], request);
            Console.Write(request.getText());
            if (request.getStatus() != 200) Console.WriteLine("(status " + request.getStatus() + ")");
            if (request.getRedirect() != null) Console.WriteLine("(redirect " + request.getRedirect() + ")");
        }
        return 0;
    }
}
