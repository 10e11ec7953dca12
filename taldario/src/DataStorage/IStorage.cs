namespace taldario.DataStorage.Storage
{
    /// <summary>
    /// Reads the key/value pairs of Data from a file and writes them to one.
    /// </summary>
    public interface IStorage
    {
        Data Data { get; set; }

        void ReadData(string path);

        void WriteData(string path);
    }
}
