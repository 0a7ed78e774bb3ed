using System;
using System.Collections.Generic;

namespace MivoRa.Serialization.Contracts {
    /// <summary>
    /// Interface <see cref="IProtobufSerializableEntities"/>
    /// and all of it inheritors must be serialized via Protobuf.
    /// </summary>
    public interface IProtobufSerializableEntities {
        /// <summary>
        /// Gets all <see cref="System.Type"/>s.
        /// </summary>
        /// <remarks>
        /// Implement <c>List&lt;Type&gt; Types { get; } = [typeof(...), ...];</c>.
        /// </remarks>
        List<Type> Types { get; }
    }

    public class InterfaceImplementation {
        public Type InterfaceType { get; }

        public Type ImplementationType { get; }

        /// <summary>
        /// Private so instances come only from Create, whose constraints guarantee
        /// ImplementationType is assignable to InterfaceType.
        /// </summary>
        private InterfaceImplementation(Type interfaceType, Type implementationType) {
            InterfaceType = interfaceType;
            ImplementationType = implementationType;
        }

        /// <summary>
        /// TImplementation must be a class implementing or deriving from TInterface, so a
        /// mismatched pair fails at compile time rather than at registration.
        /// </summary>
        public static InterfaceImplementation Create<TInterface, TImplementation>()
            where TInterface: class
            where TImplementation: class, TInterface{
            return new InterfaceImplementation(typeof(TInterface), typeof(TImplementation));
        }
    }
}
