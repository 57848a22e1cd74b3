// Stand-in for AOT.MonoPInvokeCallbackAttribute (Unity/Mono), which marks static methods that
// native code calls back. This is a stand-in: the attribute does nothing.
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}
}
