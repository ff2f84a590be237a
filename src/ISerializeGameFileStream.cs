/*
 * A system that writes its part of a save into a GameFileStream and reads it back in the same order.
 */
public interface ISerializeGameFileStream
{
    void Save(GameFileStream fileStream, string version);
    void Load(GameFileStream fileStream, string version);
}
