/*
 * Loads and saves a UserProfile stored as a Lua script. The file's call to the global userProfile
 * passes a table that DefineUserProfile converts with LuaReader. Save writes the profile back as
 * Lua text through the string mapping.
 */
using System;
using MoonSharp.Interpreter;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaUserProfileLoader
    {
        readonly IDataLoader m_dataLoader;
        readonly IObjectToStringMapping m_objectToStringMapping;
        UserProfile m_userProfile;


        public LuaUserProfileLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;

        }

        public UserProfile Load(string filename)
        {
            m_userProfile = null;

            var script = new Script();
            script.Globals["userProfile"] = (Action<DynValue>)DefineUserProfile;

            try
            {
                var content = m_dataLoader.LoadFileAsString(filename);
                script.DoString(content);
                // Initialize runs only after the script has finished, on the profile the script
                // produced. If reading, running or initializing throws, the error is logged and
                // Load returns whatever m_userProfile holds, which is null when the script never
                // called userProfile.
                m_userProfile.Initialize();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return m_userProfile;
        }

        public void Save(UserProfile userProfile, string filename)
        {
            var luaConfigAsString = m_objectToStringMapping.ObjectToString(userProfile);
            m_dataLoader.SaveStringToFile(filename, luaConfigAsString);
        }

        private void DefineUserProfile(DynValue luaTable)
        {
            m_userProfile = LuaReader.Read<UserProfile>(luaTable);
        }

    }
}
