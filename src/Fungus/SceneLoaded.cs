namespace Fungus
{
    /// <summary>
    /// The flowchart's entry point for a scene that starts without a saved command to resume at:
    /// SaveLoadManager calls Invoke, which runs the handler's block.
    /// </summary>
    public class SceneLoaded : EventHandler
    {
        public void Invoke()
        {
            ExecuteBlock();
        }
    }
}
