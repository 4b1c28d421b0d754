namespace CYRIVO.Services
{
    public static class Names
    {
        public const string AssistServiceName = "CyrivoAssist";
        public const string AssistServiceDisplayName = "CYRIVO Assist";

        public const string RegistrarServiceName = "CyrivoRegistrar";
        public const string RegistrarServiceDisplayName = "CYRIVO Registrar";
    }
}
