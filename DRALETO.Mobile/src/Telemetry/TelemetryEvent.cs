/*
 * Serves as the base for telemetry events, deriving each event's title and metadata from the
 * concrete subclass by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DRALETO.Mobile.Telemetry
{
    public abstract class TelemetryEvent
    {
        public string Title
        {
            get
            {
                // Removes every "Event" in the type name, so DeclinedLoginEvent gives
                // DeclinedLogin.
                return GetType().Name.Replace("Event", string.Empty);
            }
        }

        public IDictionary<string, string> MetaData
        {
            get
            {
                var metaData = new Dictionary<string, string>();
                // Public properties named like this base class's own, Title and MetaData, are
                // excluded. Only subclass properties become entries, each with its value turned
                // into a string.
                var thisProperties =
                    GetType()
                        .GetProperties()
                        .Where(p => !typeof(TelemetryEvent).GetProperties().Select(b => b.Name).Contains(p.Name));

                foreach (var property in thisProperties)
                {
                    metaData.Add(property.Name, property.GetValue(this).ToString());
                }

                return metaData;
            }
        }
    }
}
