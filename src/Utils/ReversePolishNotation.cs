/*
 * Evaluates arithmetic in two steps. Infix2RP reorders infix tokens into postfix using an operator
 * stack ranked by Priority, and CalcRPN evaluates that postfix list on a value stack to give a
 * decimal result. Each number, operator, parenthesis and optional closing "=" must already be its
 * own list item.
 */
using System;
using System.Collections;

//-------------------------------------------------------------------------------------------
//
//
//  逆ポーランド記法クラス
//
//
//-------------------------------------------------------------------------------------------

namespace FenroZa.com.Zebra5.Utils
{
	/// <summary>
	/// ReversePolishNotation の概要の説明です。
	/// </summary>
	public class ReversePolishNotation
	{
		public ReversePolishNotation()
		{
		}
		//記号の優先度を求める関数
		static int Priority(string S)
		{
			S = S.Trim();
			// Unlisted tokens such as numbers rank 5, the highest, so an operand is pushed and
			// then moved out by the next token; "(" is never popped by that loop, only removed by
			// ")".
			int n =5;    // 演算記号以外
			switch (S)
			{
				case "=":
					n = 0;
					break;

				case ")":
					n = 1;
					break;

				case "+":
					n = 2;
					break;

				case "-":
					n = 2;
					break;

				case "*":
					n = 3;
					break;

				case "/":
					n = 3;
					break;

				case "(":
					n = 4;
					break;
			}
			return n;
		}
		//中置記法から逆ポーランド記法に変換する関数
		public static ArrayList Infix2RP(ArrayList inList)
		{
			ArrayList RP = new ArrayList();
			ArrayList stack = new ArrayList();
			int ii;

			for(ii = 0; ii < inList.Count; ii ++)
			{
				string inT = inList[ii].ToString().Trim();
				if(inT.Length == 0) continue;

				while(stack.Count != 0 && stack[stack.Count-1].ToString()!="(" && Priority(inT) <= Priority(stack[stack.Count-1].ToString()))
				{
					if(stack[stack.Count-1].ToString()!="(" && stack[stack.Count-1].ToString()!=")") 
						RP.Add(stack[stack.Count-1].ToString());
					stack.RemoveAt(stack.Count-1);
				}

				// "=" closes the expression: it has emptied the stack above and is not an operand
				// or operator itself.
				if(inT == "=") 
					continue;
				// By now ")" has popped everything down to its "(", which is dropped here; for
				// example, "(1+2)*3" becomes 1 2 + 3 *.
				if(inT != ")") 
					stack.Add(inT);
				else 
					stack.RemoveAt(stack.Count-1);
			}
			while(stack.Count != 0)
			{
				if(stack[stack.Count-1].ToString()!="(" && stack[stack.Count-1].ToString()!=")") 
					RP.Add(stack[stack.Count-1].ToString());
				stack.RemoveAt(stack.Count-1);
			} 
        
			return RP;
		}
		//ポーランド記法を計算する関数
		public static decimal CalcRPN(ArrayList al)
		{
			ArrayList S = new ArrayList();  // スタック(配列)。
			decimal numA = 0;    // 数値解釈領域

			int ii;

			for(ii = 0; ii <al.Count; ii++)
			{
				// 数値か?
				try
				{
					// A token that does not parse as a number is treated as an operator: the top
					// value is the right operand, so 7 2 - gives 5, and a zero divisor throws.
					numA = Convert.ToDecimal(al[ii].ToString());
					// 数値なら, スタックに積む。
					S.Add(numA);
				}
				catch
				{
					// 演算子ならば, スタックから積まれている数値をポップして計算
					decimal n2 = Convert.ToDecimal(S[S.Count-1]);
					S.RemoveAt(S.Count-1);
					decimal n1 = Convert.ToDecimal(S[S.Count-1]);
					S.RemoveAt(S.Count-1);

					if(al[ii].ToString()=="/")
					{
						numA = n1 / n2;  // 演算
					}
					else if(al[ii].ToString()=="*")
					{
						numA = n1 * n2;  // 演算
					}
					else if(al[ii].ToString()=="-")
					{
						numA = n1 - n2;  // 演算
					}
					else if(al[ii].ToString()=="+")
					{
						numA = n1 + n2;  // 演算
					}
					// 結果はスタックに積む。
					S.Add(numA);
				}
			}
			// スタックの先頭から最終結果を取り出す
			return Convert.ToDecimal(S[S.Count-1]);  // 結果
		}
	}
}
