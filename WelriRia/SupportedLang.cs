namespace WelriRia
{
   /// <summary>
   /// SupportedLang - enumerates all of the languages supported by SelteMex
   /// </summary>
   public enum SupportedLang
   {
      /// <summary>
      /// ENGLISH is default(SupportedLang) and the fallback in MSUtility's language mappings.
      /// </summary>
      ENGLISH, SPANISH, GERMAN, FRENCH
   }
}
