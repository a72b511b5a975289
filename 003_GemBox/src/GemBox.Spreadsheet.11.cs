/*
 * Abstract base for loading one named package entry. LoadContent resolves the drawing target,
 * opens the entry stream, and passes the parsed records to the subclass's ReadContent. Deferred
 * entries are then added to the processed pictures. When the context keeps streams in memory, the
 * entries from GetEntries are marked used and OnLoaded runs.
 */
using System.IO;
using System.Linq;

#nullable enable
internal abstract class AssetLoader {
    private string name;
    private PackageLoadContext storage;
    private DrawingTarget handle;

    protected abstract bool IsDeferred();
    protected abstract UniqueItemSet GetEntries();
    protected abstract void OnLoaded();
    protected abstract void ReadContent(ContentReader p0);

    protected AssetLoader(string a, PackageLoadContext b) {
      SetName(a);
      SetStorage(b);
    }

    internal string GetName() {
      return name;
    }

    private void SetName(string a) {
      name = a;
    }

    internal PackageLoadContext GetStorage() {
      return storage;
    }

    private void SetStorage(PackageLoadContext a) {
      storage = a;
    }

    internal DrawingTarget GetHandle() {
      return handle;
    }

    private void SetHandle(DrawingTarget a) {
      handle = a;
    }

    protected bool IsStorageAvailable() {
      return GetStorage().GetKeepStreamsInMemory();
    }

    protected void LoadContent() {
      // The handle is set before reading, so it is already available while ReadContent runs.
      SetHandle(GetStorage().GetPackagePart(GetName()));

      // The using block disposes the stream even if ReadContent throws.
      using (Stream a = GetStorage().OpenEntryStream(GetName(), IsDeferred())) {
        ReadContent(new ContentReader(RecordStreamReader.ReadRecords(a)));
      }

      if (IsDeferred()) {
        GetStorage().GetProcessedPictures().Add(GetName());
      }

      // Without in-memory streams, neither marking nor OnLoaded runs.
      if (GetStorage().GetKeepStreamsInMemory()) {
        MarkUsedEntries();
        OnLoaded();
      }
    }

    private void MarkUsedEntries() {
      // A null set skips marking entirely.
      if (GetEntries() != null) {
        foreach (ArchiveEntry a in GetEntries().GetItems()) {
          // The first matching rule wins. An entry whose bsyb value matches a PairedAlgorithms08
          // extension is marked as a picture and never reaches the image-file test.
          if (AlgorithmPairTables.PairedAlgorithms08.Any(x => a.bsyb() == x.GetExtension())) {
            GetStorage().MarkPictureAsUsed(a);
          } else if ((((a.bsyc().StartsWith(StringTable.GetLabel(-535069961)))) || (((ExcludeLists.PairTable22.Any(x => x.GetExtension() == a.bsyb())))) || (((ExcludeLists.PairTable21.Any(x => x.GetExtension() == a.bsyb())))))) {
            GetStorage().MarkImageFileAsUsed(GetName(), a);
          }
        }
      }
    }
  }
#nullable disable
