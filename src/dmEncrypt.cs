using TanksMP;

public static class dmEncrypt
{
    // 씬의 Encryptor 가 가진 secret 으로 암호화하고 앞의 length 글자만 쓴다.
    public static string Encrypt(string toEncrypt, int length)
    {
        return Encryptor.Encrypt(toEncrypt, Encryptor.GetInstance().secret, length);
    }
}
