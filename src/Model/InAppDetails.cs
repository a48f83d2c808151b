/*
 * Lists the item ids of one customisation type covered by an InApp entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model
{
    public class InAppDetails
    {
        [JsonProperty("Customisation")]
        public CustomisationType Customisation { get; set; }
        [JsonProperty("Ids")]
        public List<int> Ids { get; set; }
    }
}
