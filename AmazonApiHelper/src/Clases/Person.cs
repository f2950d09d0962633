/*
 * Holds an integer Id and a Name; ElasticCacheHelper stores one in Redis.
 */
namespace AmazonApiHelper.Clases
{
    public class Person
    {
        public int Id;
        public string Name;
    }
}
