/*
 * Keeps MYOB OAuth tokens in a JSON file under the server's GeneralStorage folder. The constructor
 * loads them once, and every assignment to OAuthResponse writes the new value back to that file.
 */
using System;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using Newtonsoft.Json;
using SynergyServerScripting.Entities;
using IO = Contracts.IO;

namespace ConnectorMYOB
{
    public class OAuthKeyService : IOAuthKeyService
    {
        private OAuthTokens _tokens;
        private const string TOKENS_FILE = "MYOBTokens.json";

        public OAuthKeyService()
        {
            ReadFromFile();
        }

        public OAuthTokens OAuthResponse
        {
            get { return _tokens; }
            // The field is updated before saving, so if GeneralStorage is unset or missing, the
            // new tokens are held in memory but the setter throws.
            set
            {
                _tokens = value;
                SaveToFile();
            }
        }

        private void ReadFromFile()
        {
            var storage_path = Server.GetSetting("GeneralStorage");
            // If the storage folder is missing, tokens are null; if the folder exists without the
            // file, _tokens also stays at its default null.
            if (!String.IsNullOrWhiteSpace(storage_path) && IO.Directory.Exists(storage_path))
            {
                var tokens_file = IO.Path.Combine(storage_path, TOKENS_FILE);
                if (IO.File.Exists(tokens_file))
                {
                    // Read in the token;
                    _tokens = JsonConvert.DeserializeObject<OAuthTokens>(IO.File.ReadAllText(tokens_file));
                }
            }
            else _tokens = null;
        }

        private void SaveToFile()
        {
            // Check the storage folder, throw an error if it isn't set up.
            var storage_path = Server.GetSetting("GeneralStorage");
            // Saving fails with an exception here, whereas reading with the same missing folder
            // just leaves the tokens null.
            if (String.IsNullOrWhiteSpace(storage_path) || !IO.Directory.Exists(storage_path))
            {
                throw new Exception("GeneralStorage setting needs to be defined");
            }

            // We serialize the tokens/session object to JSON, and save it.
            IO.File.WriteAllText(IO.Path.Combine(storage_path, TOKENS_FILE), JsonConvert.SerializeObject(_tokens));
        }
    }
}
