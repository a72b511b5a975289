using System;using System.Runtime.CompilerServices;
 internal sealed partial class ResourceBinder<T0>: BindableBase<T0>where T0: unmanaged, IEquatableValue<T0>{public ResourceBinder(RenderContext context,vn source,ResourceHandle<T0> handle,ExecutionScope scope):base(context,handle,scope){Contract.bkuh(source,Messages.bbuk(-332463871));Source=source;}
 }
