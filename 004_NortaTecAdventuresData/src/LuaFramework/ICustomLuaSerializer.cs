/*
 * Declares one method through which a type writes itself to a LuaWriter.
 */
namespace NortaTec.Adventures.Data.LuaFramework
{
    public interface ICustomLuaSerializer
    {
        void Serialize(LuaWriter luaWriter);
    }
}
