/*
 * Exercises the library end to end from three required arguments, none of them checked, so a short
 * argument list ends in IndexOutOfRangeException. The settings path is registered and the refresh
 * token saved before HubSpotConnect is made, because that object is given no path or settings of
 * its own. It then prints the forms, the contact properties, every page of recently updated
 * contacts, one contact looked up by e-mail, and the result of marking that contact as a customer.
 */
using System;
using System.Collections.Generic;
using PelteVik.HubSpot;
using PelteVik.HubSpot.Configuration;
using PelteVik.HubSpot.Structures;

namespace PelteVik.HubSpot.Example
{
    /// <summary>
    /// Runs the library's calls in order: mono Example.exe settings-file refresh-token e-mail
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            RegistryManager.SetPadFilePath(args[0]);
            ConfigurationManager configurationManager = new ConfigurationManager(args[0]);
            HSConfigurationItem settings = configurationManager.LoadConfiguration();
            settings.RefreshToken = args[1];
            configurationManager.SaveConfiguration(settings);

            HubSpotConnect hubSpot = new HubSpotConnect();
            Console.WriteLine("Token refreshed: " + hubSpot.GetNewToken());

            List<HubForm> forms = hubSpot.Forms.GetAllForms();
            Console.WriteLine("Forms: " + forms.Count);
            foreach (HubForm form in forms)
                Console.WriteLine("  " + form + " (" + form.guid + "): " + String.Join(", ", form.fields.ConvertAll(f => f.name + " \"" + f.label + "\"")));

            List<HubSpotFieldProperties> properties = hubSpot.Contacts.GetAllContactProperties();
            Console.WriteLine("Contact properties: " + properties.Count);
            foreach (HubSpotFieldProperties property in properties)
                Console.WriteLine("  " + property.Name + " \"" + property.Label + "\" " + property.Type + ", options: " + String.Join(", ", property.Options.ConvertAll(o => o.Value)));

            ContactList page = hubSpot.Contacts.GetRecentContacts();
            Console.WriteLine("Recently updated contacts:");
            // Prints the current page, then asks for the next one with that page's offsets until
            // HasMore is false; with the tests' 55 contacts that is one page of 50 and one of 5.
            while (true)
            {
                // Every listed contact must carry an email property, because indexing the
                // dictionary throws KeyNotFoundException for a missing key.
                foreach (contacts contact in page.Contacts)
                    Console.WriteLine("  " + contact.VID + " " + contact.Properties["email"]);
                if (!page.HasMore)
                    break;
                page = hubSpot.Contacts.GetRecentContacts(page.VidOffset, page.TimeOffset);
            }

            // GetContactByEmail gives null for an unknown address, so the details below are
            // printed only for a match.
            contacts found = hubSpot.Contacts.GetContactByEmail(args[2]);
            Console.WriteLine("Contact " + args[2] + ": " + (found == null ? "not found" : found.VID));
            if (found != null)
            {
                foreach (KeyValuePair<string, string> property in found.Properties)
                    Console.WriteLine("  " + property.Key + " = " + property.Value);
                foreach (IdentityProfile profile in found.IdentityProfiles)
                    foreach (Identities identity in profile.Identities)
                        Console.WriteLine("  identity " + identity.Type + " " + identity.Value);
            }

            Console.WriteLine("Marked as customer: " + hubSpot.Contacts.SetContactAsCustomer(args[2]));
        }
    }
}
