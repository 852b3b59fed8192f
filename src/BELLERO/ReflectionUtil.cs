/*
 * Reads identity details of the assembly that contains this code: product name, version and GUID.
 * GetAttribute fetches one assembly-level attribute by type and yields null when it is absent, so
 * AssemblyProduct and AssemblyGuid need their attribute present. Because GetExecutingAssembly is
 * used, the values describe the assembly holding ReflectionUtil, not necessarily the running
 * executable.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	public class ReflectionUtil
	{
		////////////////

		public static T GetAttribute<T>()
			where T : Attribute
		{
			var asm = Assembly.GetExecutingAssembly();
			return (T)Attribute.GetCustomAttribute(asm, typeof(T));
		}

		//------------------------

		public static string AssemblyProduct()
		{
			var attr = GetAttribute<AssemblyProductAttribute>();
			return attr.Product;
		}

		//------------------------

		public static Version AssemblyVersion()
		{
			var asm = Assembly.GetExecutingAssembly();
			return asm.GetName().Version;
		}

		//------------------------

		public static string AssemblyGuid()
		{
			var asm = Assembly.GetExecutingAssembly();

			var attr = Attribute.GetCustomAttribute(asm, typeof(GuidAttribute)) as GuidAttribute;
			return attr.Value;
		}
	}
}
