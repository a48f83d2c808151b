/*
 * Maps one in-app type to the items it covers, grouped by customisation type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model
{
    public class InApp
    {
        [JsonProperty("InAppType")]
        public InAppType InAppType { get; set; }
        [JsonProperty("Content")]
        public List<InAppDetails> Content { get; set; }

        /// <summary>
        /// Searches only content groups of the given type for the id; e.g. Hair id 5 listed under
        /// Hair returns this InAppType, while no match returns None.
        /// </summary>
        public InAppType AssignInapp(CustomisationType sourceCustomisationType, int sourceId)
        {
            foreach (var content in Content)
            {
                if(content.Customisation == sourceCustomisationType)
                    foreach (var id in content.Ids)
                    {
                        if (id == sourceId)
                            return InAppType;
                    }
            }

            return InAppType.None;
        }
    }
}
