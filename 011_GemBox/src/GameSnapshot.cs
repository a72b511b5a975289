/*
 * Holds one game state as ten section objects and writes them in a fixed order to a BinaryWriter
 * through the serialization override. CreateDefault fills eight sections from each type's static
 * factory and leaves Effects and Timers null. Two static slots, built once in the static
 * constructor, supply the last two values written.
 */
using System.IO;

internal sealed partial class GameSnapshot : SerializableBase<GameSnapshot>
{
    public GameSnapshot()
    {
    }

    /// <summary>
    /// Runs once, before the type is first used, so both slots exist by the time any writer call
    /// reads them.
    /// </summary>
    static GameSnapshot()
    {
        kvt = new KeyedTable<ushort>.Slot(NameResolver.oir(-640749505), 43);
        kvu = new KeyedTable<uint>.Slot(NameResolver.oir(-640749064), 0);
    }

    public SceneData GetScene() { return kvv; }
    public void SetScene(SceneData value) { kvv = value; }

    public PlayerData Player
    {
        get { return kvw; }
        set { kvw = value; }
    }

    public InventoryData GetInventory() { return kvx; }
    public void SetInventory(InventoryData value) { kvx = value; }

    public QuestLog GetQuests() { return kvy; }
    public void SetQuests(QuestLog value) { kvy = value; }

    public WorldState GetWorld() { return kvz; }
    public void SetWorld(WorldState value) { kvz = value; }

    public ProgressData GetProgress() { return kwa; }
    public void SetProgress(ProgressData value) { kwa = value; }

    public AudioState GetAudio() { return kwb; }
    public void SetAudio(AudioState value) { kwb = value; }

    public CameraState GetCamera() { return kwc; }
    public void SetCamera(CameraState value) { kwc = value; }

    public EffectList Effects
    {
        get { return kwd; }
        set { kwd = value; }
    }

    public TimerSet Timers
    {
        get { return kwe; }
        set { kwe = value; }
    }

    public static GameSnapshot CreateDefault()
    {
        var snapshot = new GameSnapshot();
		snapshot.SetScene(SceneData.xpy());

		snapshot.Player = PlayerData.sve();
		snapshot.SetInventory(InventoryData.plk());
		snapshot.SetQuests(QuestLog.kli());
		snapshot.SetWorld(WorldState.aboz());
		snapshot.SetProgress(ProgressData.paj());
		snapshot.SetAudio(AudioState.gxb());
		snapshot.SetCamera(CameraState.yaq());
        return snapshot;
    }

    public override void __n8f8d817de50d4bd0f1f63ede(BinaryWriter writer)
    {
        // Sections are written back to back with no tags, so the order of these calls fixes the
        // byte layout. The getters here have no null check, so an unset section throws a
        // NullReferenceException.
        GetScene().__n8f8d817de50d4bd0f1f63ede(writer);
        // A null Player, Effects or Timers writes nothing, so the stream then simply lacks that
        // section.
        Player?.__n8f8d817de50d4bd0f1f63ede(writer);
        GetInventory().__n8f8d817de50d4bd0f1f63ede(writer);
        GetQuests().__n8f8d817de50d4bd0f1f63ede(writer);
        GetWorld().__n8f8d817de50d4bd0f1f63ede(writer);
        GetProgress().__n8f8d817de50d4bd0f1f63ede(writer);
        GetAudio().__n8f8d817de50d4bd0f1f63ede(writer);
        GetCamera().__n8f8d817de50d4bd0f1f63ede(writer);
        Effects?.__n8f8d817de50d4bd0f1f63ede(writer);
        Timers?.__n8f8d817de50d4bd0f1f63ede(writer);

        // Both slot values are appended after every section has been written.
        writer.Write(kvt.ily());
        writer.Write(kvu.ily());
    }
}
