/*
 * Evaluates prefix expressions with SimpleExpression's Calculator, with one method registered
 * under "scale" that gets the identifier and the evaluated number. The tests cover nested lists,
 * signed decimals read the same under a culture that writes decimals with a comma, calls to the
 * registered method, zero for unknown heads, and the exceptions for malformed input.
 */
using System;
using System.Globalization;
using SimpleExpression;
using Xunit;

public class CalculatorTests {
  /// <summary>
  /// Any identifier but double returns n unchanged, so (scale single 6) gives 6.
  /// </summary>
  public decimal Scale(string name, decimal n) { return name == "double" ? 2 * n : n; }

  static decimal Eval(string expr) {
    Calculator c = new Calculator();
    c.AddMethod("scale", new CalculatorTests(), typeof(CalculatorTests).GetMethod("Scale"));
    return c.Evaluate(expr);
  }

  [Fact]
  public void EvaluatesNestedPrefixListsAndSignedDecimals() {
    Assert.Equal(7m, Eval("(+ 1 (* 2 3))"));
    Assert.Equal(5.5m, Eval("(- 10 (/ 9 2))"));
    Assert.Equal(2m, Eval("(- 1.5 -0.5)"));
    Assert.Equal(-6m, Eval("(* -2\t+3)"));
    CultureInfo culture = CultureInfo.CurrentCulture;
    CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a comma marks decimals there
    try { Assert.Equal(2m, Eval("(- 1.5 -0.5)")); }
    finally { CultureInfo.CurrentCulture = culture; }
  }

  [Fact]
  public void CallsRegisteredMethodsWithIdentifiersAndNumbersAndGivesZeroForOthers() {
    Assert.Equal(14m, Eval("(scale double (+ 3 4))"));
    Assert.Equal(7m, Eval("(+ 1 (scale single 6))"));
    Assert.Equal(0m, Eval("(unknown 5)"));
    Assert.Equal(0m, Eval("(1 2)"));
  }

  [Fact]
  public void ThrowsOnMissingParenOperandCountDivisionByZeroAndSyntax() {
    // The closing parenthesis is missing here.
    Assert.Throws<NullReferenceException>(() => Eval("(+ 1 (* 2 3)"));
    // The message lists the operator and every operand, each followed by a space.
    Assert.Equal("invalid argument + 1 2 3 ", Assert.Throws<Exception>(() => Eval("(+ 1 2 3)")).Message);
    Assert.Throws<DivideByZeroException>(() => Eval("(/ 1 (- 2 2))"));
    Assert.Equal("sytax error", Assert.Throws<Exception>(() => Eval("2 (+ 1 2)")).Message);
  }
}
