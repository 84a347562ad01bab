using System;
using System.Reflection.Emit;

namespace QuaraRen
{
    /// <summary>
    /// Fills every static non-public field of a type, found by metadata token, with a delegate that
    /// forwards to a method, also found by token.
    /// </summary>
    internal class ResourceTree
    {
        private static readonly int filterHandle;
        private static readonly int rootContainer;
        private static readonly int activeSession;
        private static readonly int childAddress;
        private static readonly int addressSet;
        private static readonly int propStoreCollection;
        private static readonly int rootCaption;
        private static readonly int activeMessage;
        private static readonly int parentPath;
        private static readonly int windowPosition;
        private static readonly int optionsList;
        private static readonly int nodeCache;
        private static readonly int previousOutput;
        private static readonly int rootSession;

        //The module-handle
        private static readonly System.ModuleHandle moduleHandle;

        static ResourceTree()
        {
            if (typeof(System.MulticastDelegate) != null)
            {
                moduleHandle = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
            }
        }

        public ResourceTree() { }

        /// <summary>
        /// filterHandle is the type token and rootContainer the method token. When activeSession is
        /// 0x00FFFFFF the method is resolved without a declaring type; otherwise activeSession is
        /// the token of that declaring type.
        /// </summary>
        public static void RebuildEditor(int filterHandle, int rootContainer, int activeSession)
        {
            //Get the target class
            Type type; try { type = System.Type.GetTypeFromHandle(moduleHandle.ResolveTypeHandle((System.Int32)filterHandle)); }
            catch (Exception ex) { throw; }
            //Get the target method
            System.Reflection.MethodInfo mb; try { mb = (System.Reflection.MethodInfo)((activeSession == 0x00FFFFFF) ? System.Reflection.MethodInfo.GetMethodFromHandle(moduleHandle.ResolveMethodHandle((System.Int32)rootContainer)) : System.Reflection.MethodInfo.GetMethodFromHandle(moduleHandle.ResolveMethodHandle((System.Int32)rootContainer), moduleHandle.ResolveTypeHandle((System.Int32)activeSession))); }
            catch (Exception ex) { throw; }
            //Get fields of the target class, and fill them with delegates ....
            foreach (var fi in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField))
            {
                //Create delegate dynamically ...
                System.Delegate serverEditor;
                try
                {
                    // A static target binds directly. An instance target needs a forwarding method
                    // whose first argument is the instance.
                    if (mb.IsStatic == true)
                    {
                        serverEditor = System.Delegate.CreateDelegate(fi.FieldType, mb);
                    }
                    else
                    {
                        System.Reflection.ParameterInfo[] pis = mb.GetParameters();
                        int pc = pis.Length, tc = pc + 1;
                        System.Type[] ptypes = new Type[tc];
                        //Add instance type
                        if (mb.DeclaringType.IsValueType == true) ptypes[0] = mb.DeclaringType.MakeByRefType();
                        else ptypes[0] = typeof(System.Object);
                        //Other "real" parameters
                        for (int i = 1; i < tc; i++) ptypes[i] = pis[i - 1].ParameterType;
                        //Create dynamicMethod ...

                        DynamicMethod dm = new System.Reflection.Emit.DynamicMethod(string.Empty, mb.ReturnType, ptypes, type, true);
                        ILGenerator il = dm.GetILGenerator();
                        il.Emit(OpCodes.Ldarg_0);
                        // The short forms cover arguments 0 to 3, and Ldarg_S loads the rest. For
                        // example, with tc = 6 it emits Ldarg_0 to Ldarg_3, then Ldarg_S 4 and 5.
                        if (tc > 1) il.Emit(OpCodes.Ldarg_1);
                        if (tc > 2) il.Emit(OpCodes.Ldarg_2);
                        if (tc > 3) il.Emit(OpCodes.Ldarg_3);
                        if (tc > 4) for (int i = 4; i < tc; i++) il.Emit(OpCodes.Ldarg_S, i);
                        // The field's accessibility flag decides between a virtual and a direct
                        // call.
                        il.Emit(fi.IsFamilyOrAssembly ? OpCodes.Callvirt : OpCodes.Call, mb);
                        il.Emit(OpCodes.Ret);
                        // The delegate type is the resolved type itself, not the field's type. Any
                        // failure for a field is swallowed and that field keeps its old value.
                        serverEditor = dm.CreateDelegate(type);
                    }
                    fi.SetValue(null, serverEditor);
                }
                catch (Exception ex)
                {
                }
            }
        }
    }

    /// <summary>
    /// Same token-driven field filling as ResourceTree, but each delegate creates a new object
    /// through the resolved constructor and returns it.
    /// </summary>
    internal class PluginTable
    {
        private static readonly int filterHandle;
        private static readonly int rootContainer;
        private static readonly int activeSession;
        private static readonly int childAddress;
        private static readonly int addressSet;
        private static readonly int propStoreCollection;
        private static readonly int rootCaption;
        private static readonly int activeMessage;
        private static readonly int parentPath;
        private static readonly int windowPosition;
        private static readonly int optionsList;
        private static readonly int nodeCache;
        private static readonly int previousOutput;
        private static readonly int rootSession;

        //The module-handle
        private static readonly System.ModuleHandle moduleHandle;

        static PluginTable()
        {
            if (typeof(System.MulticastDelegate) != null)
            {
                moduleHandle = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
            }
        }

        public PluginTable() { }

        public static void RebuildEditor(int filterHandle, int rootContainer, int activeSession)
        {
            //Get the target class
            Type type; try { type = System.Type.GetTypeFromHandle(moduleHandle.ResolveTypeHandle((System.Int32)filterHandle)); }
            catch (Exception ex) { throw; }
            //Get constructor method info
            System.Reflection.ConstructorInfo ci; try { ci = (System.Reflection.ConstructorInfo)((activeSession == 0x00FFFFFF) ? System.Reflection.ConstructorInfo.GetMethodFromHandle(moduleHandle.ResolveMethodHandle((System.Int32)rootContainer)) : System.Reflection.ConstructorInfo.GetMethodFromHandle(moduleHandle.ResolveMethodHandle((System.Int32)rootContainer), moduleHandle.ResolveTypeHandle((System.Int32)activeSession))); }
            catch (Exception ex) { throw; }
            //Get fields of the target class, and fill them with delegates ....
            foreach (var fi in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField))
            {
                //Create delegate dynamically ...
                System.Delegate serverEditor;
                try
                {
                    System.Reflection.ParameterInfo[] pis = ci.GetParameters();
                    // A constructor call takes no instance argument, so the delegate's parameters
                    // are exactly the constructor's.
                    int pc = pis.Length, tc = pc;
                    System.Type[] ptypes = new Type[tc];
                    //Add parameters from actual ctor
                    for (int i = 0; i < pc; i++) ptypes[i] = pis[i].ParameterType;

                    DynamicMethod dm = new System.Reflection.Emit.DynamicMethod(string.Empty, ci.DeclaringType, ptypes, type, true);
                    ILGenerator il = dm.GetILGenerator();
                    if (pc > 0) il.Emit(OpCodes.Ldarg_0);
                    if (pc > 1) il.Emit(OpCodes.Ldarg_1);
                    if (pc > 2) il.Emit(OpCodes.Ldarg_2);
                    if (pc > 3) il.Emit(OpCodes.Ldarg_3);
                    if (pc > 4) for (int i = 4; i < tc; i++) il.Emit(OpCodes.Ldarg_S, i);
                    // Newobj allocates the instance and runs the constructor with the loaded
                    // arguments, leaving the new object as the return value.
                    il.Emit(OpCodes.Newobj, ci);
                    il.Emit(OpCodes.Ret);
                    serverEditor = dm.CreateDelegate(type);

                    fi.SetValue(null, serverEditor);
                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
