/*
 * Checks ReversePolishNotation's conversion and decimal evaluation of infix formulas, and that
 * zTextBox reads back the money and era dates it displays.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;
using Xunit;

namespace Zebra5.Tests
{
	public class RuleTests
	{
		static decimal Calc(string formula)
		{
			// The formula must have single spaces between tokens, since it is split on each space.
			return ReversePolishNotation.CalcRPN(ReversePolishNotation.Infix2RP(new ArrayList(formula.Split(' '))));
		}

		[Fact]
		public void ReversePolishNotationKeepsPrecedenceParenthesesAndDivision()
		{
			Assert.Equal(14m, Calc("2 + 3 * 4"));
			Assert.Equal(20m, Calc("( 2 + 3 ) * 4"));
			// 10 / 4 giving 2.5 shows that division keeps fractions; 8 - 3 - 2 giving 3 shows that
			// equal operators go left to right.
			Assert.Equal(2.5m, Calc("10 / ( 6 - 2 )"));
			Assert.Equal(3m, Calc("8 - 3 - 2"));
			Assert.Equal(5m, Calc("2 + 3 ="));
		}

		[Fact]
		public void TextBoxReadsBackTheMoneyAndEraDatesItShows()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				// en-US fixes the number format for the money checks, and the finally restores the
				// thread's culture.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				zTextBox money = new zTextBox();
				money.Value = 12.34m;
				Assert.Equal(12.34m, money.Value);
				money.Value = -5.5m;
				Assert.Equal(-5.5m, money.Value);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
			zTextBox date = new zTextBox();
			date.Koyomi = "wa";
			date.Value = new DateTime(1990, 4, 1);
			Assert.Equal("H2-04-01", date.Text);
			Assert.Equal(new DateTime(1990, 4, 1), date.Value);
			date.Value = new DateTime(2020, 5, 1);
			Assert.Equal("R2-05-01", date.Text);
			Assert.Equal(new DateTime(2020, 5, 1), date.Value);
			date.Value = DateTime.MinValue;
			Assert.Null(date.Value);
		}
	}
}
