namespace DevicesUpdate.SDK
{
    /// <summary>
    /// Multilingual texts for the windows that call it: loads the texts of the current UI
    /// language.
    /// </summary>
    public static class Lan
    {
        public static void init()
        {
            Internationalization.Instance.Initialize();
        }
    }
}
