/// <summary>
/// Adds a flush step before the base flush and writes each batch with a writer configured from
/// values read once at construction.
/// </summary>
sealed class BufferFlushHandler<T>:CacheBase<T>where T: unmanaged,IComparableKey<T>{
public BufferFlushHandler(RenderContext context,ConfigProvider config,ItemSource<T>source,TraceSink trace): base(context,source,trace){
amge= config.aors().ahvg();
amgf = config.aors().ahvh();
amgg = config.aort();
}
protected override void FlushPending(){
                using (var processMatrix = new FlushOperation<T>((dfre), (dfrd), chbm()))
                    processMatrix.__n862620e8738faf6024698d35();
                // Dispatches only after the operation has been disposed, and before the base
                // flush.
                if(amgg)
					Dispatcher.pco(new FlushRequest(1f), (dfre), (dfrd), chbm());
                base.FlushPending();
}
protected override void ProcessBatch(BatchData<T> batch) {
			using(var writer=new BatchWriter<T>((dfre), (amge), (amgf), (true), (dfrd), chbm()))
				writer.chbo(batch);
}
}
