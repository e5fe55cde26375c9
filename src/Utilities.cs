/*
 * Searches assemblies already loaded into the current application domain and never loads any
 * itself, returning null when nothing matches.
 */
using System;
using System.Reflection;

namespace Kingdee.BOS.SQLDesigner
{
	/// <summary>
	/// Reflection helpers for finding assemblies and types loaded into the current application domain.
	/// </summary>
	public sealed class Utilities
	{
		#region Reflection
		internal static System.Reflection.Assembly getLoadedAssembly(string asmName)
		{
			AppDomain curDomain = AppDomain.CurrentDomain;
			Assembly[] asms = curDomain.GetAssemblies();
		
			foreach (Assembly asm in asms)
			{
				if (asm.FullName == asmName)
					return asm;
			}

			return null;
		}

		internal static System.Type getLoadedType(string typeName, string asmName)
		{
			AppDomain curDomain = AppDomain.CurrentDomain;
			Assembly[] asms = curDomain.GetAssemblies();
		
			foreach (Assembly asm in asms)
			{
				// The type is matched by the simple assembly name, not the full name. GetType with
				// false returns null instead of throwing when the type is absent.
				if (asm.GetName().Name == asmName)
					return asm.GetType(typeName, false);
			}

			return null;
		}
		#endregion
	}
}
