// Stand-in for ServiceStack.Redis.RedisClient (ServiceStack.Redis is not served here): only the
// members that AmazonApiHelper/src/ElasticCacheHelper.cs calls, handed on to StackExchange.Redis.
using Newtonsoft.Json;
using ServiceStack.Redis.Generic;
using StackExchange.Redis;
using System;

namespace ServiceStack.Redis
{
    public class RedisClient : IDisposable
    {
        private readonly ConnectionMultiplexer conexion;
        internal IDatabase BaseDatos { get; }

        public RedisClient(string host, int port) : this(host + ":" + port)
        {
        }

        /// <summary>
        /// Toma "host:puerto" (o solo el host, puerto 6379).
        /// </summary>
        public RedisClient(string host)
        {
            conexion = ConnectionMultiplexer.Connect(host);
            BaseDatos = conexion.GetDatabase();
        }

        public RedisTypedClient<T> As<T>()
        {
            return new RedisTypedClient<T>(this);
        }

        public bool Set<T>(string key, T value)
        {
            return BaseDatos.StringSet(key, Serializar(value));
        }

        public T Get<T>(string key)
        {
            RedisValue valor = BaseDatos.StringGet(key);
            return valor.IsNull ? default(T) : Deserializar<T>(valor);
        }

        // Las cadenas se guardan tal cual; lo demás como JSON.
        internal static string Serializar<T>(T value)
        {
            return value is string cadena ? cadena : JsonConvert.SerializeObject(value);
        }

        internal static T Deserializar<T>(string valor)
        {
            return typeof(T) == typeof(string) ? (T)(object)valor : JsonConvert.DeserializeObject<T>(valor);
        }

        public void Dispose()
        {
            conexion.Dispose();
        }
    }
}
