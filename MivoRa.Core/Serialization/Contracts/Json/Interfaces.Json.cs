using System;
using System.Collections.Generic;

namespace MivoRa.Serialization.Contracts.Json {
    /// <summary>
    /// Interface for Json contract deserializer.
    /// </summary>
    public interface IJsonContractDeserializer {
        /// <summary>
        /// Gets all <see cref="InterfaceImplementation"/>.
        /// </summary>
        /// <remarks>
        /// Implement like this
        /// <code>
        /// internal class JsonContractDeserializer: IJsonContractDeserializer {
        ///     public IEnumerable&lt;InterfaceImplementation&gt; Get() {
        ///         yield return InterfaceImplementation.Create&lt;IJsonEntity, JsonEntity&gt;();
        ///     }
        /// }
        /// </code>
        /// </remarks>
        IEnumerable<InterfaceImplementation> Get();
    }

    /// <summary>
    /// Adds string-based operations on top of the MemoryStream-based ISerializer members.
    /// </summary>
    public interface IJsonSerializer : ISerializer {
        string SerializeToString<T>(T instance);

        T DeserializeFromString<T>(string json);

        /// <summary>
        /// For callers that know the target type only at runtime; the result must be cast by the
        /// caller.
        /// </summary>
        object DeserializeFromStringAndType(string json, Type type);

        /// <summary>
        /// Returns top-level members as string values, keyed by name.
        /// </summary>
        IDictionary<string, string> DeserializeFirstLevel(string json);
    }
}
