using System.Collections;
using FenroZa.com.Zebra5.Utils;
using Xunit;

namespace Zebra5.Tests
{
	public class RuleTests
	{
		static decimal Calc(string formula)
		{
			return ReversePolishNotation.CalcRPN(ReversePolishNotation.Infix2RP(new ArrayList(formula.Split(' '))));
		}

		[Fact]
		public void ReversePolishNotationKeepsPrecedenceParenthesesAndDivision()
		{
			Assert.Equal(14m, Calc("2 + 3 * 4"));
			Assert.Equal(20m, Calc("( 2 + 3 ) * 4"));
			Assert.Equal(2.5m, Calc("10 / ( 6 - 2 )"));
			Assert.Equal(3m, Calc("8 - 3 - 2"));
		}
	}
}
