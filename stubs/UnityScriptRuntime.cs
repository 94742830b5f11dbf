// A small working replacement of the UnityScript runtime (Boo.Lang.Runtime, UnityScript.Lang),
// which no registry serves: only the members that src/ calls.
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static bool IsNumber(object o){
			return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is float || o is double || o is decimal;
		}

		public static bool ToBool(object o){
			if (o == null) return false;
			if (o is bool) return (bool)o;
			return !IsNumber(o) || Convert.ToDouble(o) != 0;
		}

		public static int UnboxInt32(object o){
			return Convert.ToInt32(o);
		}

		public static bool EqualityOperator(object a, object b){
			if (a == null || b == null) return a == b;
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
			return a.Equals(b);
		}
	}
}

namespace UnityScript.Lang
{
	public class Array : ArrayList
	{
		public Array(params object[] items) : base(items){
		}
	}
}
