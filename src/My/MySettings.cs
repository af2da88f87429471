namespace velralio.Export2PDF.My
{
    /// <summary>
    /// The add-in's settings; it has none of its own, and Default is the one shared instance.
    /// </summary>
    internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase
    {
        private static readonly MySettings defaultInstance = (MySettings)Synchronized(new MySettings());

        public static MySettings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
