/*
 * String constants, each equal to its own field name, give other code one shared spelling for
 * named registry values.
 */
namespace taldario.PrinterHelper.Implementation
{
    public static class RegistryNames
    {
        public static string Description = "Description";
        public static string Program = "Program";
        public static string Server = "Server";
        public static string AdditionalParameters = "AdditionalParameters";
        public static string TempFolderName = "TempFolderName";
        public static string Type = "Type";
        public static string NoWindow = "NoWindow";
    }
}
