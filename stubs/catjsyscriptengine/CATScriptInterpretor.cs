// Stands in for the host's script engine: runs a replay script, each statement calling a SCRIPT_ method of the target.
// Plain script form, one statement a line: [name =] Method(arg, ...), where an argument is a "string", null,
// a name set earlier, or name.method(arg, ...) on it. Lines starting with # or // are comments.
namespace com.quavanex.catjsystem.catjsyscriptengine;

using System.Collections.Generic;
using System.Reflection;
using System.Text;

public class CATScriptInterpretor {
    private readonly object _target;
    private readonly Dictionary<string, object> _vars = new Dictionary<string, object>();
    private string _line;
    private int _pos, _lineNo;

    public CATScriptInterpretor(object iTarget) { _target = iTarget; }

    /// <summary>Reads the whole script, then runs its statements in order; a fault stops the run with the line number.</summary>
    public virtual void run(java.io.InputStream iScript) {
        byte[] bytes = iScript.readAll();
        iScript.close();
        _lineNo = 0;
        foreach (string raw in Encoding.UTF8.GetString(bytes).Replace("\r", "").Split('\n')) {
            _lineNo++;
            _line = raw.Trim(); _pos = 0;
            if (_line.Length == 0 || _line.StartsWith("#") || _line.StartsWith("//")) continue;
            string var = null;
            int eq = _line.IndexOf('='), par = _line.IndexOf('(');
            if (eq > 0 && (par < 0 || eq < par)) { var = _line.Substring(0, eq).Trim(); _pos = eq + 1; }
            string name = Name();
            object result = Call(_target, "SCRIPT_" + name, Args());
            Skip();
            if (_pos < _line.Length && _line[_pos] != ';') Fail("unexpected '" + _line.Substring(_pos) + "'");
            if (var != null) _vars[var] = result;
        }
    }

    private void Skip() { while (_pos < _line.Length && char.IsWhiteSpace(_line[_pos])) _pos++; }

    private void Fail(string iWhat) { throw new java.lang.Exception("Script line " + _lineNo + ": " + iWhat); }

    private string Name() {
        Skip();
        int start = _pos;
        while (_pos < _line.Length && (char.IsLetterOrDigit(_line[_pos]) || _line[_pos] == '_')) _pos++;
        if (_pos == start) Fail("name expected at '" + _line.Substring(start) + "'");
        return _line.Substring(start, _pos - start);
    }

    private void Expect(char c) {
        Skip();
        if (_pos >= _line.Length || _line[_pos] != c) Fail("'" + c + "' expected");
        _pos++;
    }

    private object[] Args() {
        Expect('(');
        var args = new List<object>();
        Skip();
        if (_pos < _line.Length && _line[_pos] == ')') { _pos++; return args.ToArray(); }
        for (;;) {
            args.Add(Value());
            Skip();
            if (_pos < _line.Length && _line[_pos] == ',') { _pos++; continue; }
            Expect(')');
            return args.ToArray();
        }
    }

    private object Value() {
        Skip();
        if (_pos >= _line.Length) Fail("value expected");
        char c = _line[_pos];
        if (c == '"') {
            var sb = new StringBuilder();
            for (_pos++; ; _pos++) {
                if (_pos >= _line.Length) Fail("unterminated string");
                c = _line[_pos];
                if (c == '"') { _pos++; return sb.ToString(); }
                if (c == '\\' && _pos + 1 < _line.Length) {
                    c = _line[++_pos];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
                }
                else sb.Append(c);
            }
        }
        string name = Name();
        if (name == "null") return null;
        if (!_vars.TryGetValue(name, out object value)) Fail("unknown name " + name);
        Skip();
        if (_pos < _line.Length && _line[_pos] == '.') {
            _pos++;
            string method = Name();
            return Call(value, method, Args());
        }
        return value;
    }

    private object Call(object iOn, string iMethod, object[] iArgs) {
        if (iOn == null) Fail("call of " + iMethod + " on null");
        foreach (MethodInfo m in iOn.GetType().GetMethods()) {
            if (m.Name != iMethod || m.GetParameters().Length != iArgs.Length) continue;
            try { return m.Invoke(iOn, iArgs); }
            catch (TargetInvocationException e) {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
        Fail("no method " + iMethod + " with " + iArgs.Length + " arguments");
        return null;
    }
}
