using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AlvaVio
{
    //! Json conversion of a Cabinet Setup
    //! Reads each controller's CardType before its other values, whatever their order in the file
    public class CabinetSetupJsonConverter : JsonConverter<CabinetSetup>
    {
        /// <summary>
        /// The whole value is parsed into a JsonDocument so that properties can be taken in any
        /// order. Unknown root properties are skipped, and FileVersion is written but never read
        /// back.
        /// </summary>
        public override CabinetSetup Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using JsonDocument document = JsonDocument.ParseValue(ref reader);
            // FileName is not in the file; LoadCacabinet sets it.
            CabinetSetup setup = new CabinetSetup();
            foreach (JsonProperty property in document.RootElement.EnumerateObject())
            {
                if (property.NameEquals(nameof(CabinetSetup.Name)))
                    setup.Name = property.Value.GetString();
                else if (property.NameEquals(nameof(CabinetSetup.ControllerSetups)))
                    foreach (JsonElement controller in property.Value.EnumerateArray())
                        setup.ControllerSetups.Add(ReadControllerSetup(controller, options));
            }
            return setup;
        }

        // ! The CardType setter resets outputs and timings, so it is applied first
        private static ControllerSetup ReadControllerSetup(JsonElement element, JsonSerializerOptions options)
        {
            ControllerSetup controller = new ControllerSetup();
            // A controller without CardType keeps the card its constructor chose.
            if (element.TryGetProperty(nameof(ControllerSetup.CardType), out JsonElement cardType))
                controller.CardType = cardType.Deserialize<ControllerSetup.CardTypeEnum>(options);

            foreach (JsonProperty property in element.EnumerateObject())
            {
                PropertyInfo info = typeof(ControllerSetup).GetProperty(property.Name);
                // CardType is skipped because it was already applied; setting it again here would
                // wipe the outputs and timings read before it. Unknown and read-only names are
                // ignored.
                if (info != null && info.CanWrite && info.Name != nameof(ControllerSetup.CardType))
                    info.SetValue(controller, property.Value.Deserialize(info.PropertyType, options));
            }
            return controller;
        }

        public override void Write(Utf8JsonWriter writer, CabinetSetup value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteNumber(nameof(CabinetSetup.FileVersion), value.FileVersion);
            writer.WriteString(nameof(CabinetSetup.Name), value.Name);
            writer.WritePropertyName(nameof(CabinetSetup.ControllerSetups));
            // Controllers go through the serializer with the same options, so CardType is written
            // in the same form that ReadControllerSetup deserializes.
            JsonSerializer.Serialize(writer, value.ControllerSetups, options);
            writer.WriteEndObject();
        }
    }
}
