/*
 * Keeps one reflected method as the script engine and forwards calls to it. SetScriptEngine must
 * be called before Run, or Run throws. Run packs class_name, method_name, types and args into a
 * four-element array in that order and invokes the method with a null target. The engine method
 * must therefore be static and accept those four parameters in that order. _script_engine is
 * static, so every caller in the process shares the same engine.
 */
using Contracts.Databases;
using Contracts.Responses;
using Contracts.Data;
using Contracts.ServiceContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SynergyServerScripting
{
    public static class Executor
    {
        static MethodInfo _script_engine = null;

        public static void SetScriptEngine(MethodInfo script_engine)
        {
            _script_engine = script_engine;
        }

        internal static object Run(string class_name, string method_name, System.Type[] types, object[] args)
        {
            if(_script_engine == null)
            {
                throw new Exception("Scripting engine not found!");
            }

            try
            {
                List<object> result = new List<object>();
                result.Add(class_name);
                result.Add(method_name);
                result.Add(types);
                result.Add(args);

                return _script_engine.Invoke(null, result.ToArray());
            }
            catch(Exception e)
            {
                // Reflection wraps an exception thrown inside the invoked method in
                // TargetInvocationException. Rethrowing InnerException passes the engine's own
                // exception to the caller instead.
                if(e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw e;
            }
        }
    }
}
