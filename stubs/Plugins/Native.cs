// Stand-in for the iOS app binary's linked-in functions: "__Internal" loads libnative, which the build compiles from Native/*.c next to the game.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

static class Native
{
#pragma warning disable CA2255
	[ModuleInitializer]
	internal static void Register()
	{
		NativeLibrary.SetDllImportResolver(typeof(Native).Assembly, (name, assembly, path) =>
			name == "__Internal" ? NativeLibrary.Load("native", assembly, path) : IntPtr.Zero);
	}
}
