// Stand-in for ServiceStack.Redis.Generic.RedisTypedClient<T> (ServiceStack.Redis is not served
// here): Store and GetAll, as AmazonApiHelper/src/ElasticCacheHelper.cs calls them, handed on to
// StackExchange.Redis. Each item is kept under "urn:<type>:<Id>" and its Id in the set "ids:<type>".
using StackExchange.Redis;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ServiceStack.Redis.Generic
{
    public class RedisTypedClient<T>
    {
        private readonly RedisClient cliente;
        private static readonly string tipo = typeof(T).Name;

        internal RedisTypedClient(RedisClient cliente)
        {
            this.cliente = cliente;
        }

        public void Store(T entity)
        {
            string id = ObtenerId(entity);
            cliente.BaseDatos.StringSet("urn:" + tipo + ":" + id, RedisClient.Serializar(entity));
            cliente.BaseDatos.SetAdd("ids:" + tipo, id);
        }

        public IList<T> GetAll()
        {
            return cliente.BaseDatos.SetMembers("ids:" + tipo)
                .Select(id => cliente.BaseDatos.StringGet("urn:" + tipo + ":" + id))
                .Where(valor => !valor.IsNull)
                .Select(valor => RedisClient.Deserializar<T>(valor))
                .ToList();
        }

        // El Id del elemento, sea campo o propiedad.
        private static string ObtenerId(T entity)
        {
            const BindingFlags publico = BindingFlags.Public | BindingFlags.Instance;
            object id = typeof(T).GetField("Id", publico)?.GetValue(entity) ?? typeof(T).GetProperty("Id", publico)?.GetValue(entity);
            return id?.ToString();
        }
    }
}
