using Autofac;
using MivoRa.EntityMapping.Common;

namespace MivoRa.EntityMapping.Common
{
    /// <summary>One mapping between a type of the program and its form on the client-service link.</summary>
    public interface IMapper<TEntity, TContract>
    {
        TContract Map(TEntity entity);

        TEntity Map(TContract contract);
    }
}

namespace MivoRa.EntityMapping.Common.Installers.Extensions
{
    public static class MapperRegistrationExtensions
    {
        /// <summary>
        /// Registers every mapper in the assembly of <typeparamref name="T"/> as the mappings it
        /// implements, one shared instance each.
        /// </summary>
        public static void RegisterAllMappersInAssembly<T>(this ContainerBuilder builder) =>
            builder.RegisterAssemblyTypes(typeof(T).Assembly).AsClosedTypesOf(typeof(IMapper<,>)).SingleInstance();
    }
}
