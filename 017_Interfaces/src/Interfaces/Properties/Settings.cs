namespace Interfaces.Properties
{
    internal sealed partial class Settings
    {
        // Mono salva vuote le impostazioni rimaste al valore predefinito (nomi e colori dei layer
        // del disegno): prima del salvataggio ognuna viene riassegnata, cosi' viene scritto il valore
        public Settings()
        {
            this.SettingsSaving += delegate
            {
                foreach (System.Configuration.SettingsProperty cProp in this.Properties)
                {
                    this[cProp.Name] = this[cProp.Name];
                }
            };
        }
    }
}
