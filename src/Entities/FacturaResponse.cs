/*
 * Defines the envelope returned for an invoice and a Json.NET converter that, once registered,
 * reads JSON null as the default of a non-nullable value type instead of failing. The converter
 * only reads; writing falls back to normal serialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Busqueda_Avanzada.Entities
{
    public class NullToDefaultConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Matches decimal or DateTime but not DateTime?, since Nullable<T> already accepts
            // null.
            return objectType.IsValueType && Nullable.GetUnderlyingType(objectType) == null;
        }

        /// <summary>
        /// False, so the serializer never calls WriteJson.
        /// </summary>
        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken t = JToken.Load(reader);
            if (t.Type == JTokenType.Null)
            {
                // Null becomes 0m for a decimal, false for a bool.
                return Activator.CreateInstance(objectType);
            }
            return t.ToObject(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
    public class FacturaResponse
    {
        /// <summary>
        /// Untyped, so these hold whatever Json.NET builds for an object target.
        /// </summary>
        public object Categoria { get; set; }
        public object Factura { get; set; }
        public FacturaContable FacturaContable { get; set; }
        public object Bl { get; set; }
        public bool EjecutandoAsync { get; set; }
        public object DetallesProcesoAsync { get; set; }
    }
}
