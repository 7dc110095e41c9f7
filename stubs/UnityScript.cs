// Stand-in for the UnityScript runtime library (UnityScript.Lang): the Array class and the parse built-ins.
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

namespace UnityScript.Lang
{
	// UnityScript's growable list of objects.
	public class Array : ArrayList
	{
	}

	public static class UnityBuiltins
	{
		static readonly Regex IntPart = new Regex(@"^\s*[+-]?\d+");
		static readonly Regex FloatPart = new Regex(@"^\s*[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?");

		// The leading number of the text; 0 when it does not start with one.
		public static int parseInt(string value)
		{
			Match m = value == null ? Match.Empty : IntPart.Match(value);
			return m.Success && int.TryParse(m.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : 0;
		}

		public static float parseFloat(string value)
		{
			Match m = value == null ? Match.Empty : FloatPart.Match(value);
			return m.Success ? float.Parse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture) : 0f;
		}
	}
}
