// Stand-in for PCLCrypto: the symmetric-key and key-derivation members Scalable calls, handing on
// to System.Security.Cryptography (AES in CBC mode with PKCS7 padding; PBKDF2 through
// Rfc2898DeriveBytes).
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum SymmetricAlgorithm
    {
        AesCbcPkcs7,
    }

    public interface ICryptographicKey
    {
    }

    public interface ISymmetricKeyAlgorithmProviderFactory
    {
        ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm);
    }

    public interface ISymmetricKeyAlgorithmProvider
    {
        ICryptographicKey CreateSymmetricKey(byte[] keyMaterial);
    }

    public interface ICryptographicEngine
    {
        byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null);

        byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv = null);
    }

    public interface IDeriveBytes
    {
        byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes);
    }

    /// <summary>
    /// Only these two members are offered, unlike PCLCrypto's WinRTCrypto, which also offers hash,
    /// MAC and asymmetric providers.
    /// </summary>
    public static class WinRTCrypto
    {
        public static ISymmetricKeyAlgorithmProviderFactory SymmetricKeyAlgorithmProvider { get; } = new AesProvider();

        public static ICryptographicEngine CryptographicEngine { get; } = new AesEngine();
    }

    public static class NetFxCrypto
    {
        public static IDeriveBytes DeriveBytes { get; } = new Pbkdf2();
    }

    /// <summary>AesCbcPkcs7 is the only algorithm called, so every algorithm opens this one.</summary>
    internal sealed class AesProvider : ISymmetricKeyAlgorithmProviderFactory, ISymmetricKeyAlgorithmProvider
    {
        public ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm) => this;

        public ICryptographicKey CreateSymmetricKey(byte[] keyMaterial) => new AesKey((byte[])keyMaterial.Clone());
    }

    internal sealed class AesKey : ICryptographicKey
    {
        public AesKey(byte[] keyMaterial)
        {
            this.KeyMaterial = keyMaterial;
        }

        public byte[] KeyMaterial { get; }
    }

    internal sealed class AesEngine : ICryptographicEngine
    {
        /// <summary>A null iv means an iv of zeros, for Encrypt and Decrypt alike.</summary>
        public byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null)
        {
            using (var aes = Create(key, iv))
            using (var encryptor = aes.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv = null)
        {
            using (var aes = Create(key, iv))
            using (var decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static Aes Create(ICryptographicKey key, byte[] iv)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = ((AesKey)key).KeyMaterial;
            aes.IV = iv ?? new byte[aes.BlockSize / 8];
            return aes;
        }
    }

    internal sealed class Pbkdf2 : IDeriveBytes
    {
        public byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations))
            {
                return pbkdf2.GetBytes(countBytes);
            }
        }
    }
}
