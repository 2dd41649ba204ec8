// Stand-in of Boo.Lang.Runtime.RuntimeServices: the operator helpers that compiled UnityScript calls.
// No registry serves Boo.Lang; these do the same work for the operands the scripts pass.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		/// <summary>Applies a binary operator late bound: string concatenation when either side is
		/// a string, else the operator method that the left operand's type declares.</summary>
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (operatorName == "op_Addition" && (lhs is string || rhs is string))
				return string.Concat(lhs, rhs);
			MethodInfo m = lhs.GetType().GetMethod(operatorName, new Type[] { lhs.GetType(), rhs.GetType() });
			if (m == null)
				throw new InvalidOperationException(operatorName + " is not defined for " + lhs.GetType() + " and " + rhs.GetType());
			return m.Invoke(null, new object[] { lhs, rhs });
		}
	}
}
