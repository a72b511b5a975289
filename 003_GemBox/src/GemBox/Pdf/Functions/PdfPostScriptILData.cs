/*
 * Hands out IL locals for code being emitted through an ILGenerator, and pools them by type so a
 * finished local can be reused instead of declaring another. A caller asks GetVariable or
 * GetObject for a type, uses the holder's Variable in emitted instructions, then disposes the
 * holder to return the local to the shared variables pool. Reuse within each type is last-in,
 * first-out.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace GemBox.Pdf.Functions
{
    internal class PdfPostScriptILData : PdfPostScriptData
    {
        /// <summary>
        /// Free locals for each type. Value locals and object locals share this map, keyed by the
        /// declared local type.
        /// </summary>
        private IDictionary<Type, IList<LocalBuilder>> variables = new Dictionary<Type, IList<LocalBuilder>>();

        public PdfPostScriptILData(ILGenerator il, int inputCount, int outputCount, PdfPostScriptCalculatorOperation calculatorOperation) : base(inputCount, outputCount, calculatorOperation)
        {
            IL = il;
        }

        public ILGenerator IL { get; }

        /// <summary>
        /// A fresh object local is filled by emitted newobj code. A pooled local is returned as is:
        /// it still holds whatever the emitted code last stored in it, and no new object is
        /// constructed.
        /// </summary>
        public VariableHolder GetObject(Type type) => Get(type, CreateObject);

        public VariableHolder GetObject<T>() where T : class => GetObject(typeof(T));

#pragma warning disable CA1822 // Mark members as static
        public VariableHolder GetVariable(Type type) => Get(type, CreateVariable);

        public VariableHolder GetVariable<T>() where T : struct => GetVariable(typeof(T));
#pragma warning restore CA1822 // Mark members as static

        /// <summary>
        /// Creates the type's pool list before anything else, and Dispose relies on that list when
        /// it returns a local by its type. With an empty list the creator declares a new local;
        /// otherwise the last entry is taken. For example, with [a, b] pooled, b is handed out and
        /// [a] stays.
        /// </summary>
        private VariableHolder Get(Type type, Func<Type, VariableHolder> creator)
        {
            if (!variables.TryGetValue(type, out var list))
            {
                variables.Add(type, list = new List<LocalBuilder>());
            }

            if (list.Count == 0)
            {
                return creator(type);
            }

            var index = list.Count - 1;
            var variable = list[index];
            list.RemoveAt(index);
            return new VariableHolder(this, variable);
        }

        private VariableHolder CreateVariable(Type type) => new VariableHolder(this, IL.DeclareLocal(type));

        private VariableHolder CreateObject(Type type)
        {
            // Emits code that builds the object with the parameterless constructor at this point
            // in the IL stream and stores it into the new local, so the object exists only once
            // that emitted code runs.
            var ctor = type.GetConstructor(Type.EmptyTypes);
            var local = IL.DeclareLocal(type);
            IL.Emit(OpCodes.Newobj, ctor);
            IL.Emit(OpCodes.Stloc, local);
            return new VariableHolder(this, local);
        }

        internal struct VariableHolder : IDisposable
        {
            private readonly PdfPostScriptILData parent;
            public readonly LocalBuilder Variable;

            public VariableHolder(PdfPostScriptILData parent, LocalBuilder variable)
            {
                this.parent = parent;
                Variable = variable;
            }

            /// <summary>
            /// Puts the local back into its type's pool. Call this once per holder: a second call
            /// would pool the same local twice, and two later requests could then share it.
            /// </summary>
            public void Dispose()
            {
                parent.variables[Variable.LocalType].Add(Variable);
            }
        }
    }
}
