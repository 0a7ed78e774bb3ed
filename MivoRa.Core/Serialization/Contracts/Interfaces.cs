using System;
using System.IO;

namespace MivoRa.Serialization.Contracts {
    /// <summary>
    /// Protobuf is binary; Json and PrettyJson produce text.
    /// </summary>
    public enum Serializers {
        /// <summary>
        /// For internal use with ASP.NET Core: <see langword="binary"/>
        /// </summary>
        Protobuf,

        /// <summary>
        /// For external use with ASP.NET Core: <see langword="text"/>
        /// </summary>
        Json,

        /// <summary>
        /// For debugging: <see langword="text"/>
        /// </summary>
        PrettyJson,
    }

    public interface ISerializer {
        /// <summary>
        /// Tells callers which format this serializer produces.
        /// </summary>
        Serializers Type { get; }
        MemoryStream Serialize<T>(T instance);
        T Deserialize<T>(MemoryStream memoryStream);
    }
}
