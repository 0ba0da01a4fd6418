// Stands in for Outlook's COM objects and the VSTO loader's marshalling. The add-in's interop
// interfaces are embedded (NoPIA) types, which the C# compiler hides from every other assembly,
// and Mono has no type equivalence. So each stand-in object is a plain public class here, and
// at run time Com emits a subclass of it that implements the add-in's own interface of the same
// name (IRibbonControl for RibbonControl), forwarding each member to the public member of the
// same name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Outlook
{
    public static class Com
    {
        static readonly Assembly AddIn = Assembly.Load("BellaRex");
        static readonly ModuleBuilder Module = AppDomain.CurrentDomain
            .DefineDynamicAssembly(new AssemblyName("OutlookObjects"), AssemblyBuilderAccess.Run)
            .DefineDynamicModule("OutlookObjects");
        static readonly Dictionary<Type, Type> Types = new Dictionary<Type, Type>();

        /// <summary>The add-in's interop interface of the given name.</summary>
        public static Type Interface(string name)
        {
            return AddIn.GetTypes().Single(t => t.IsInterface && (t.Name == name || t.Name == "I" + name));
        }

        /// <summary>A new T that the add-in sees as its interface of the same name.</summary>
        public static T New<T>() where T : new()
        {
            return (T)Activator.CreateInstance(TypeOf(typeof(T)));
        }

        public static Type TypeOf(Type host)
        {
            lock (Types)
            {
                Type type;
                if (!Types.TryGetValue(host, out type))
                    Types[host] = type = Emit(host, Interface(host.Name));
                return type;
            }
        }

        static Type Emit(Type host, Type face)
        {
            var builder = Module.DefineType("Com." + host.Name, TypeAttributes.Public, host, new[] { face });
            builder.DefineDefaultConstructor(MethodAttributes.Public);
            foreach (var inherited in new[] { face }.Concat(face.GetInterfaces()).Except(host.GetInterfaces()))
            {
                foreach (var method in inherited.GetMethods())
                {
                    var parameters = method.GetParameters().Select(p => p.ParameterType).ToArray();
                    var target = host.GetMethods().Single(m => m.Name == method.Name && m.GetParameters().Length == parameters.Length);
                    var impl = builder.DefineMethod(inherited.FullName + "." + method.Name,
                        MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot,
                        method.ReturnType, parameters);
                    var il = impl.GetILGenerator();
                    for (short i = 0; i <= parameters.Length; i++)
                        il.Emit(OpCodes.Ldarg, i);
                    il.Emit(OpCodes.Call, target);
                    if (!method.ReturnType.IsAssignableFrom(target.ReturnType))
                        il.Emit(OpCodes.Castclass, method.ReturnType);
                    il.Emit(OpCodes.Ret);
                    builder.DefineMethodOverride(impl, method);
                }
            }
            return builder.CreateType();
        }
    }
}
