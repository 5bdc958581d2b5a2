// Stand-in for Wwise's AkBankManager: loads nothing; the call is recorded in AkSoundEngine.Calls.
public static class AkBankManager
{
    public static void LoadBank(string name, bool decodeBank, bool saveDecodedBank)
    {
        AkSoundEngine.Record("LoadBank(" + name + ")");
    }
}
