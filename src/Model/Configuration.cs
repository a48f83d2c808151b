/*
 * Defines the Json.NET shapes of a configuration document: a version, the categories, in-app lists
 * and hat-related hair settings. Each JsonProperty attribute fixes the JSON key, so renaming a C#
 * property keeps the format, while editing a key string stops existing documents from filling that
 * property.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model
{
    public class Configuration
    {
        [JsonProperty("version")]
        public double Version { get; set; }
        [JsonProperty("Categories")]
        public List<Category> Categories { get; set; }
        [JsonProperty("AutoPickCustomisations")]
        public List<string> AutoPickCustomisations { get; set; }
        [JsonProperty("AllowedHairWithHat")]
        public List<int> AllowedHairWithHat { get; set; }
        /// <summary>
        /// The JSON key is singular while the property is plural; the attribute maps one to the
        /// other.
        /// </summary>
        [JsonProperty("CustomisationInApp")]
        public List<CustomisationInApp> CustomisationInApps { get; set; }
        [JsonProperty("DefaultHairWithHat")]
        public int DefaultHairWithHat { get; set; }
        [JsonProperty("InApp")]
        public List<InApp> InApp { get; set; }
    }
}


namespace Model
{
    public class Category
    {
        /// <summary>
        /// The JSON key is spelled "FolderID", matching the same key in CustomisationInApp.
        /// </summary>
        [JsonProperty("FolderID")]
        public int FolderId { get; set; }
        [JsonProperty("FallbackCustomisationIndex")]
        public int FallbackCustomisationIndex { get; set; }
        /// <summary>
        /// Kept as a string here, unlike the CustomisationType enum used by the asset data, so a
        /// reader must convert it.
        /// </summary>
        [JsonProperty("CustomisationType")]
        public string CustomisationType { get; set; }
        [JsonProperty("LinkedWith")]
        public List<int> LinkedWith { get; set; }
        [JsonProperty("DisplayOrder")]
        public int DisplayOrder { get; set; }
        /// <summary>
        /// This spelling must match the JSON key exactly for the list to be filled.
        /// </summary>
        [JsonProperty("EcludedLayers")]
        public List<int> EcludedLayers { get; set; }
        [JsonProperty("EnableColorEdition")]
        public bool EnableColorEdition { get; set; }
        [JsonProperty("FocusUpOrDown")]
        public bool FocusUpOrDown { get; set; }

        /// <summary>
        /// Returns the id and type joined by a space, e.g. FolderId 3 and type "Hair" give "3
        /// Hair".
        /// </summary>
        public override string ToString()
        {
            return FolderId + " " + CustomisationType;
        }
    }
}

namespace Model
{
    public class CustomisationInApp
    {
        [JsonProperty("FolderID")]
        public int FolderId { get; set; }
        [JsonProperty("ID")]
        public int Id { get; set; }
        /// <summary>
        /// A list of strings, so one item can name several in-app types.
        /// </summary>
        [JsonProperty("InAppType")]
        public List<string> InAppType { get; set; }
    }
}
