namespace PelteVik.HubSpot.Structures
{
    /// <summary>
    /// One field on a HubSpot form.
    /// </summary>
    public class Fields
    {
        public string name;                 // internal field name
        public string label;                // label shown on the form
    }
}
