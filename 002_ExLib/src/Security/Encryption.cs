/*
 * Encrypts and decrypts strings with Rijndael, deriving both the key and the IV from the
 * instance's password and salt through PBKDF2 (Rfc2898DeriveBytes, 1000 iterations). Each call
 * rebuilds the key material from the current Password and Selt values, so a string decrypts only
 * with the same pair that encrypted it. Plaintext goes through UTF-8 and the cipher bytes through
 * Base64, so DecryptString expects exactly the text that EncryptString returned.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace ExLib.Security
{
    /// <summary>
    /// 文字列暗号化・複合化クラス
    /// </summary>
    /// <remarks>
    /// このクラスは、System.Security.Cryptography.RijndaelManagedクラスを使用し
    /// パスワードの文字列から、暗号化・複合化のKeyおよびIVを生成します。
    /// </remarks>
    public class Encryption
    {
        private String s_password;
        /// <summary>
        /// Salt text, UTF-8 encoded before derivation; Rfc2898DeriveBytes rejects salts shorter
        /// than 8 bytes, so a shorter Selt makes both encryption and decryption throw.
        /// </summary>
        private String s_salt;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Encryption()
        {
            s_password = "Password";
            s_salt = "9876543210";
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="password">パスワード</param>
        public Encryption(string password)
        {
            s_password = password;
            s_salt = "9876543210";
        }

        public string Password
        {
            get { return s_password; }
            set { s_password = value; }
        }
        public string Selt
        {
            get { return s_salt; }
            set { s_salt = value; }
        }

        /// <summary>
        /// 暗号化
        /// </summary>
        /// <param name="sourceString">暗号化する文字列</param>
        /// <returns>暗号化した文字列</returns>
        public string EncryptString(string sourceString)
        {
            //RijndaelManagedオブジェクトの作成
            RijndaelManaged rijndael = new RijndaelManaged();

            //パスワードから共有キーと初期化ベクタを作成
            byte[] key, iv;
            // With the RijndaelManaged defaults of a 256-bit key and a 128-bit block, this asks
            // for 32 key bytes and 16 IV bytes. The default CBC mode with PKCS7 padding rounds
            // output up to the next 16-byte multiple: 5 UTF-8 bytes encrypt to 16 bytes (24 Base64
            // characters), and 16 bytes grow to 32.
            _GenerateKeyFromPassword(rijndael.KeySize, out key,	rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;

            //文字列をバイト型配列に変換
            byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(sourceString);

            //対称暗号化オブジェクトの作成
            ICryptoTransform encryptor = rijndael.CreateEncryptor();
            //バイト型配列を暗号化する
            byte[] encBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
            //閉じる
            encryptor.Dispose();
            rijndael.Dispose();

            //バイト型配列を文字列に変換して返す
            return Convert.ToBase64String(encBytes);
        }

        /// <summary>
        /// 複合化
        /// </summary>
        /// <param name="sourceString">複合化する文字列</param>
        /// <returns>複合化した文字列</returns>
        public string DecryptString(string sourceString)
        {
            //RijndaelManagedオブジェクトを作成
            RijndaelManaged rijndael = new RijndaelManaged();

            //パスワードから共有キーと初期化ベクタを作成
            byte[] key, iv;
            _GenerateKeyFromPassword(rijndael.KeySize, out key,	rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;

            //文字列をバイト型配列に戻す
            byte[] strBytes = System.Convert.FromBase64String(sourceString);

            //対称復号化オブジェクトの作成
            ICryptoTransform decryptor = rijndael.CreateDecryptor();
            // Declared outside the try so the result survives the finally. A wrong password or
            // salt usually fails the padding check here with a CryptographicException, which still
            // propagates after cleanup.
            byte[] decBytes;
            try
            {
                //バイト型配列を復号化
                decBytes = decryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
            }
            finally
            {
                //閉じる（復号化に失敗しても）
                decryptor.Dispose();
                rijndael.Dispose();
            }

            //バイト型配列を文字列に戻して返す
            return System.Text.Encoding.UTF8.GetString(decBytes);
        }

        //パスワードから共有キーと初期化ベクタを生成する
        private void _GenerateKeyFromPassword(int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            //パスワードから共有キーと初期化ベクタを作成する
            //saltを決める
            byte[] salt = System.Text.Encoding.UTF8.GetBytes(s_salt);
            //Rfc2898DeriveBytesオブジェクトを作成する
            Rfc2898DeriveBytes deriveBytes =
                new Rfc2898DeriveBytes(s_password, salt);
            //反復処理回数を指定する デフォルトで1000回
            deriveBytes.IterationCount = 1000;

            //共有キーと初期化ベクタを生成する
            key = deriveBytes.GetBytes(keySize / 8);
            // The IV is the next block of bytes from the same derived stream after the key bytes,
            // so key and IV differ even though both come from one password and salt.
            iv = deriveBytes.GetBytes(blockSize / 8);
            deriveBytes.Dispose();
        }
    }
}
