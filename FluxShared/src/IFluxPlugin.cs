using System.Collections.Generic;
using System.Windows.Forms;

namespace FluxShared
{
    /// <summary>
    /// Contract every add-on module implements; the host reads its name and schema versions, then
    /// calls Init, GetRecords and Close in that order.
    /// </summary>
    public interface IFluxPlugin
    {

        /// <summary>
        /// Each array holds one group of records this module saves and loads.
        /// </summary>
        List<SaveRecord[]> RecList { get; set; }

        MenuItem PlugMenu { get; set; }
        /// <summary>
        /// Maps a record name to an index.
        /// </summary>
        Dictionary<string, int> RecDict { get; set; }

        #region "Initialize properties"
        /// <summary>
        /// This must uniquely describe your plugin, such that when one sees this
        /// string, they'll know what plugin it refers to.
        /// </summary>
        string sPlugName { get; }
        /// <summary>
        /// This should describe your plugin's major file schema version
        /// </summary>
        ushort nFluxSchema { get; }
        /// <summary>
        /// This should describe your plugin's minor file schema version
        /// rev this when minor but compatible changes are made to your file
        /// schema.
        /// </summary>
        ushort nFluxVersion { get; }
        /// <summary>
        /// This should describe the minimum minor schema number which this plugin can read.
        /// </summary>
        ushort nFluxMinVersion { get; }
        /// <summary>
        /// This should describe the minimum major schema number which this plugin can read.
        /// </summary>
        ushort nFluxMinSchema { get; }
        #endregion

        #region "Initialize sequence"
        /// <summary>
        /// This plugin's Initialize function, either checks to see that
        /// the data it needed from another plugin, and returns a code
        /// or just performs other initialization.
        /// </summary>
        bool Init();
        /// <summary>
        /// Runs after Init; the bool reports whether record loading succeeded.
        /// </summary>
        bool GetRecords();
        #endregion

        /// <summary>
        /// Shutdown step, called once the module's records are no longer needed.
        /// </summary>
        bool Close();
    }
}
