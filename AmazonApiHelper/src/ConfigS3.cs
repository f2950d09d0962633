/*
 * Carries the credentials, bucket and region that S3Helper reads on each call, and turns the
 * region text into an SDK RegionEndpoint.
 */
using Amazon;
using RalnoNex.Clases.Sistema;
using System;

namespace AmazonApiHelper
{
    public class ConfigS3
    {
        public string AccessKeyId { get; set; }
        public string SecretAccessKey { get; set; }
        public string BucketName { get; set; }

        public RegionEndpoint BucketRegion { get; set; }
        public ConfigS3(string accessKeyId, string secretAccessKey, string bucketName, string bucketRegion = "us-west-2")
        {
            AccessKeyId = accessKeyId;
            SecretAccessKey = secretAccessKey;
            BucketName = bucketName;
            try
            {
                // Any SDK error while resolving the name is rethrown with the original as inner
                // exception; a null result falls back to us-west-2 below.
                BucketRegion = RegionEndpoint.GetBySystemName(bucketRegion);
            }
            catch (Exception e)
            {
                throw new Exception("Tipo de región de bucket inválido:" + e.Message, e);
            }
            BucketRegion = BucketRegion ?? RegionEndpoint.USWest2;      //us-west-2
        }
        /// <summary>
        /// Takes the credentials and default region from Constantes, so only the bucket varies.
        /// </summary>
        public ConfigS3(string bucketName) : this(Constantes.S3_AccessKeyID, Constantes.S3_SecretAccessKey, bucketName, Constantes.S3_BucketRegionDefault)
        {
        }
    }
}
