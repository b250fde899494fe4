// Stand-in for the PDF engine: ExpressionEvaluator, the arithmetic a value typed into a panel box may hold.
using System;
using System.Globalization;

namespace Mirilix.PDF.Properties
{
	public class ExpressionEvaluator
	{
		private string m_sText;
		private int m_iPos;

		/// <summary>Takes the text to evaluate; a bad expression throws here or in Evaluate.</summary>
		public void Parse(string pText, bool pFlag)
		{
			if (string.IsNullOrWhiteSpace(pText)) throw new FormatException("empty expression");
			m_sText = pText;
		}

		/// <summary>Numbers with + - * /, unary signs and parentheses, in the usual precedence.</summary>
		public decimal Evaluate(object pContext)
		{
			m_iPos = 0;
			decimal lValue = Sum();
			Skip();
			if (m_iPos != m_sText.Length) throw new FormatException("unexpected '" + m_sText[m_iPos] + "'");
			return lValue;
		}

		private decimal Sum()
		{
			decimal lValue = Product();
			while (true)
			{
				Skip();
				if (Take('+')) lValue += Product();
				else if (Take('-')) lValue -= Product();
				else return lValue;
			}
		}

		private decimal Product()
		{
			decimal lValue = Unary();
			while (true)
			{
				Skip();
				if (Take('*')) lValue *= Unary();
				else if (Take('/')) lValue /= Unary();
				else return lValue;
			}
		}

		private decimal Unary()
		{
			Skip();
			if (Take('-')) return -Unary();
			if (Take('+')) return Unary();
			if (Take('('))
			{
				decimal lValue = Sum();
				Skip();
				if (!Take(')')) throw new FormatException("missing ')'");
				return lValue;
			}
			int lStart = m_iPos;
			while (m_iPos < m_sText.Length && (char.IsDigit(m_sText[m_iPos]) || m_sText[m_iPos] == '.')) m_iPos++;
			return decimal.Parse(m_sText.Substring(lStart, m_iPos - lStart), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
		}

		private bool Take(char pChar)
		{
			if (m_iPos < m_sText.Length && m_sText[m_iPos] == pChar) { m_iPos++; return true; }
			return false;
		}

		private void Skip()
		{
			while (m_iPos < m_sText.Length && char.IsWhiteSpace(m_sText[m_iPos])) m_iPos++;
		}
	}
}
