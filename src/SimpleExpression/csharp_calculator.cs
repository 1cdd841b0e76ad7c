/*
 * Evaluates fully parenthesised prefix expressions such as "(+ 1 (* 2 3))" to a decimal. Evaluate
 * builds a Scanner, which tokenises the whole string in its constructor into a queue, and a Parser
 * that pulls from that queue. Each group is evaluated recursively: a nested group is computed
 * first and replaced by a Number token, then the group's first token selects an arithmetic handler
 * or a method registered with AddMethod.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Boo.Lang.Runtime;
using UnityEngine;
namespace SimpleExpression
{
/// <summary>
/// Mutable pair; Calculator stores the target object in a and the MethodInfo to call on it in b.
/// </summary>
[Serializable]
public class Tuple<A, B>
{
protected A _a;
protected B _b;
public Tuple(A a, B b) : base()
{
_a = a;
_b = b;
}
public A a
{
get
{
return _a;
}
set
{
_a = value;
}
}
public B b
{
get
{
return _b;
}
set
{
_b = value;
}
}
#region Generated members
#endregion
}
[Serializable]
public class Token
{
[Serializable]
public enum Type : int
{
LP,
RP,
Add,
Sub,
Mul,
Div,
Identifier,
Number,
Max,
}
;
private Token.Type _type;
private string _text;
private decimal _number;
public Token(Token.Type t, string txt) : base()
{
_type = t;
_text = txt;
_number = 0;
}
public Token(Token.Type t, decimal num) : base()
{
_type = t;
_number = num;
_text = num.ToString();
}
public Token.Type type
{
get
{
return _type;
}
}
public string text
{
get
{
return _text;
}
}
public decimal number
{
get
{
return _number;
}
}
#region Generated members
#endregion
}
[Serializable]
public class Calculator
{
protected Dictionary<string, Boo.Lang.ICallable> _functions;
protected Dictionary<string, Tuple<System.Object, MethodInfo>> _methods;
public Calculator() : base()
{
_functions = new Dictionary<string, Boo.Lang.ICallable>();
_methods = new Dictionary<string, Tuple<System.Object, MethodInfo>>();
}
public void AddMethod(string name, object obj, MethodInfo method)
{
_methods[name] = new Tuple<System.Object, MethodInfo>(obj, method);
}
public decimal Evaluate(string expr)
{
Scanner scan_ = new Scanner(expr);
Parser parser_ = new Parser(this);
return parser_.Parse(scan_);
}
/// <summary>
/// args is the whole group with the name token included, so arguments start at index 1: "(f x 2)"
/// gives {"x", 2m}. Identifiers pass as strings and numbers as decimals, and the return value is
/// unboxed as decimal; an unregistered name yields 0.
/// </summary>
public decimal InvokeMethod(string name, List<Token> args)
{
decimal result__;
if (_methods.ContainsKey(name))
{
{
object[] arguments__ = (object[]) new object[args.Count - 1];
for (int i = 1; i != args.Count; ++i)
{
if (args[i].type == Token.Type.Identifier)
{
arguments__[i - 1] = args[i].text;
}
else if (args[i].type == Token.Type.Number)
{
arguments__[i - 1] = args[i].number;
}
}
result__ = RuntimeServices.UnboxDecimal(_methods[name].b.Invoke(_methods[name].a, arguments__));
}
}
else
{
result__ = 0;
}
return result__;
}
#region Generated members
#endregion
}
[Serializable]
class Scanner
{
[Serializable]
public enum Mode : int
{
NORMAL,
IDENT,
NUMBER,
}
;
protected string _str;
protected List<Token> _tokens;
private readonly Token.Type[] tokenType;
public Scanner(string str) : base()
{
Scanner self_ = this;
_tokens = new List<Token>();
tokenType = new Token.Type[]{Token.Type.LP, Token.Type.RP, Token.Type.Add, Token.Type.Sub, Token.Type.Mul, Token.Type.Div};
object copy = str.Clone();
_str = (string)RuntimeServices.Coerce(copy, typeof(string));
self_.scan();
}
public Token GetToken()
{
if (_tokens.Count > 0)
{
Token token__ = _tokens[0];
_tokens.RemoveAt(0);
return token__;
}
else
{
return (Token)null;
}
}
public void UngetToken(Token t)
{
_tokens.Insert(0, t);
}
public void Dump()
{
}
/// <summary>
/// A three-mode state machine; when an identifier or number ends, its ending character is not
/// consumed and is read again in NORMAL mode. A token is added only when a later character ends it,
/// so one running to the end of the string is not added.
/// </summary>
private void scan()
{
int pos__ = 0;
Scanner.Mode type__ = Scanner.Mode.NORMAL;
string token__ = string.Empty;
bool isFloat__ = false;
int index__;
while (pos__ < _str.Length)
{
Char c__ = _str[pos__];
switch (type__)
{
case Scanner.Mode.NORMAL:
if (c__ == (Char) '\t' || c__ == (Char) ' ')
{
pos__ = checked(pos__ + 1);
}
else if ((index__ = "+-".IndexOf(c__)) != -1 && pos__ + 1 < _str.Length && Char.IsNumber(_str[checked(pos__ + 1)]))
{
token__ = c__.ToString();
type__ = Scanner.Mode.NUMBER;
isFloat__ = false;
pos__ = checked(pos__ + 1);
}
else if ((index__ = "()+-*/".IndexOf(c__)) != -1)
{
_tokens.Add(new Token(tokenType[index__], new String(c__, 1)));
pos__ = checked(pos__ + 1);
}
else if (Char.IsLetter(c__))
{
token__ = c__.ToString();
type__ = Scanner.Mode.IDENT;
pos__ = checked(pos__ + 1);
}
else if (Char.IsNumber(c__))
{
token__ = c__.ToString();
type__ = Scanner.Mode.NUMBER;
isFloat__ = false;
pos__ = checked(pos__ + 1);
}
else
{
pos__ = checked(pos__ + 1);
}
break;
case Scanner.Mode.IDENT:
if (Char.IsLetter(c__) || Char.IsNumber(c__) || c__ == (Char) '_')
{
token__ = token__ + c__;
pos__ = checked(pos__ + 1);
}
else
{
_tokens.Add(new Token(Token.Type.Identifier, token__.Clone() as string));
type__ = Scanner.Mode.NORMAL;
}
break;
case Scanner.Mode.NUMBER:
if (Char.IsNumber(c__))
{
token__ = token__ + c__;
pos__ = checked(pos__ + 1);
}
else if (!isFloat__ && c__ == (Char) '.')
{
isFloat__ = true;
token__ = token__ + c__;
pos__ = checked(pos__ + 1);
}
else
{
// Invariant culture keeps '.' as the decimal separator whatever the device locale.
_tokens.Add(new Token(Token.Type.Number, decimal.Parse(token__, System.Globalization.CultureInfo.InvariantCulture)));
type__ = Scanner.Mode.NORMAL;
}
break;
}
}
}
#region Generated members
#endregion
}
[Serializable]
class Parser
{
private delegate decimal BinaryHandler(decimal a, decimal b);
private Calculator _parent;
private readonly BinaryHandler[] handler;
public Parser(Calculator parent) : base()
{
handler = new BinaryHandler[]{null, null, new BinaryHandler(handler_add), new BinaryHandler(handler_sub), new BinaryHandler(handler_mul), new BinaryHandler(handler_div), null, null};
_parent = parent;
}
public decimal Parse(Scanner scanner)
{
Parser self_ = this;
return self_.eval(scanner);
}
/// <summary>
/// The first token must be LP. Tokens are gathered until RP, and a nested LP is pushed back and
/// evaluated recursively. For "(+ 1 (* 2 3))" the inner group gives 6, the outer list becomes [+,
/// 1, 6], and the result is 7.
/// </summary>
private decimal eval(Scanner scanner)
{
Parser self_ = this;
Token t__ = scanner.GetToken();
if (t__.type == Token.Type.LP)
{
List<Token> tokens__ = new List<Token>();
while (true)
{
t__ = scanner.GetToken();
if (t__.type == Token.Type.LP)
{
scanner.UngetToken(t__);
scanner.Dump();
tokens__.Add(new Token(Token.Type.Number, self_.eval(scanner)));
}
else if (t__.type == Token.Type.RP)
{
BinaryHandler handler__ = handler[(int)tokens__[0].type];
if (handler__ == null)
{
// An identifier head sends the whole group to InvokeMethod; any other non-operator head is logged
// and yields 0.
if (tokens__[0].type == Token.Type.Identifier)
{
return _parent.InvokeMethod(tokens__[0].text, tokens__);
}
else
{
string s__ = string.Empty;
foreach (Token tt__ in tokens__)
{
s__ = s__ + new System.Text.StringBuilder().Append(tt__.text).Append(" ").ToString();
}
Debug.Log(s__);
return 0;
}
}
else
{
// Operators take exactly two operands, so "(+ 1 2 3)" throws. Operands are read through number, so
// an identifier operand counts as 0.
if (tokens__.Count != 3)
{
string s__ = string.Empty;
foreach (Token tt__ in tokens__)
{
s__ = s__ + new System.Text.StringBuilder().Append(tt__.text).Append(" ").ToString();
}
throw new Exception("invalid argument " + s__);
}
return handler__(tokens__[1].number, tokens__[2].number);
}
}
else
{
tokens__.Add(t__);
}
}
}
else
{
throw new Exception("sytax error");
}
}
private decimal handler_add(decimal a, decimal b)
{
return a + b;
}
private decimal handler_sub(decimal a, decimal b)
{
return a - b;
}
private decimal handler_mul(decimal a, decimal b)
{
return a * b;
}
private decimal handler_div(decimal a, decimal b)
{
return a / b;
}
#region Generated members
#endregion
}
}
