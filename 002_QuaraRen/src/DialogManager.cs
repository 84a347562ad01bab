using System;
using System.Reflection.Emit;

namespace QuaraRen
{
    /// <summary>
    /// Token-driven field filling like ResourceTree. Here each delegate takes the instance by
    /// reference first, then calls the resolved constructor on it.
    /// </summary>
    internal class DialogManager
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

        static DialogManager()
        {
            if (typeof(System.MulticastDelegate) != null)
            {
                moduleHandle = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
            }
        }

        public DialogManager() { }

        /// <summary>
        /// The tokens work as in ResourceTree.RebuildEditor, with rootContainer naming a
        /// constructor. A value of 0x00FFFFFF for activeSession means no declaring-type token.
        /// </summary>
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
                    int pc = pis.Length, tc = pc + 1;
                    System.Type[] ptypes = new Type[tc];
                    //Add instance type
                    ptypes[0] = ci.DeclaringType.MakeByRefType();
                    //Add parameters from actual ctor
                    for (int i = 1; i < tc; i++) ptypes[i] = pis[i - 1].ParameterType;
                    //Create dynamicMethod ...

                    DynamicMethod dm = new System.Reflection.Emit.DynamicMethod(string.Empty, null, ptypes, type, true);
                    ILGenerator il = dm.GetILGenerator();

                    // tc is always at least 1, so the by-ref instance is always loaded first.
                    if (tc > 0) il.Emit(OpCodes.Ldarg_0);
                    if (tc > 1) il.Emit(OpCodes.Ldarg_1);
                    if (tc > 2) il.Emit(OpCodes.Ldarg_2);
                    if (tc > 3) il.Emit(OpCodes.Ldarg_3);
                    if (tc > 4) for (int i = 4; i < tc; i++) il.Emit(OpCodes.Ldarg_S, i);
                    il.Emit(OpCodes.Call, ci);
                    il.Emit(OpCodes.Ret);
                    // Any failure for a field is swallowed and that field keeps its old value.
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
