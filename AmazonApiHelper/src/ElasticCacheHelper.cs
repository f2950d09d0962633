/*
 * Opens a StackExchange.Redis database on two fixed cache endpoints. ObtenerRedisDatabase first
 * runs three short attempts, each with its exceptions swallowed: a ServiceStack typed store of a
 * Person, a ServiceStack string set and get, and a StackExchange connection disposed at once. It
 * then connects over TLS to both endpoints and keeps the multiplexer in the static field, so later
 * calls reuse it.
 */
using ServiceStack.Redis;
using StackExchange.Redis;
using System;
using System.Net.Sockets;

namespace AmazonApiHelper
{
    public static class ElasticCacheHelper
    {
        /// <summary>
        /// One multiplexer for the process, built on the first request and reused after.
        /// </summary>
        private static ConnectionMultiplexer connection;

        public static bool EstablecerObtenerValor(string llave, string valor, string endpoints)
        {
            return false;

        }
        public static string ObtenerValor(string llave, string endpoints)
        {
            return null;
        }

        private static IDatabase ObtenerRedisDatabase(string endpoints)
        {
            try
            {
                using (RedisClient redisClient = new RedisClient("redis-cache-ro.example", 6379))
                {
                    // The typed client stores by the Id property, so each call overwrites the same
                    // Person with Id 3 rather than adding one.
                    var redis = redisClient.As<AmazonApiHelper.Clases.Person>();
                    var item = new AmazonApiHelper.Clases.Person { Id = 3, Name = "Nombre test" };
                    redis.Store(item);
                    Console.WriteLine(redis.GetAll().Count.ToString());
                }
            }
            catch { }
            try
            {
                using RedisClient redisClient = new RedisClient("redis-cache-ro.example:6379"); // host, port
                redisClient.Set("key1", "value1");

                var value = redisClient.Get<string>("key1");
            }
            catch { }

            try
            {
                ConnectionMultiplexer.Connect("redis-cache-ro.example:6379" + "," + "redis-cache-002.example:6379" + ",abortConnect=false,allowAdmin=true").Dispose();
            }
            catch
            {
            }



            // With AbortOnConnectFail false, Connect returns even when no endpoint answers and
            // keeps retrying in the background, so failures show up on later commands rather than
            // here.
            var configuration = new ConfigurationOptions
            {
                Ssl = true,
                AbortOnConnectFail = false,
                AllowAdmin = true,
            };

            configuration.EndPoints.Add("redis-cache-ro.example:6379");
            configuration.EndPoints.Add("redis-cache-002.example:6379");

            // The options are rebuilt on every call, but once a multiplexer exists they are
            // ignored.
            connection ??= StackExchange.Redis.ConnectionMultiplexer.Connect(configuration);

            return connection.GetDatabase();
            
        }
    }
}
