namespace DESM
{
    public delegate void LoaderHandler(ILoader sender);

    /// <summary>
    /// Something that LoaderManager initializes and then loads, in the loader order.
    /// </summary>
    public interface ILoader
    {
        bool Loaded { get; }

        event LoaderHandler OnLoadCompleted;

        void Init();
        void Load();
        void Unload();
    }
}
