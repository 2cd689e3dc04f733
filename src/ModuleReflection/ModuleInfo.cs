/*
 * Turns metadata tokens into runtime type and field handles, looked up in the module that holds
 * ModuleInfo itself.
 */
using System;
using System.Reflection;

namespace ModuleReflection
{
    internal class ModuleInfo
    {
        internal static RuntimeTypeHandle GetTypeHandleByToken(int token)
        {
            return ModuleInfo.CurrentModuleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
        }

        internal static RuntimeFieldHandle GetFieldHandleByToken(int token)
        {
            return ModuleInfo.CurrentModuleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
        }

        static ModuleInfo()
        {
            // The static constructor caches the first module of ModuleInfo's own assembly, so
            // every token passed in must belong to that module.
            ModuleInfo.CurrentModuleHandle = ModuleInfo.GetModuleHandle(ModuleInfo.ResolveType(typeof(ModuleInfo).TypeHandle).Assembly.GetModules()[0]);
        }

        internal static Type ResolveType(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        internal static ModuleHandle GetModuleHandle(Module module)
        {
            return module.ModuleHandle;
        }

        internal static readonly ModuleHandle CurrentModuleHandle;
    }
}
