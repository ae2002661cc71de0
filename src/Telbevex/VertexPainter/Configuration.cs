/*
 * Holds vertex painter settings as ScriptableObject assets: a default material with an auto-add
 * flag and a set of 400 colors, reached through a lazily loaded static accessor.
 */
using UnityEngine;

namespace Telbevex.VertexPainter
{
    public class ColorSet : ScriptableObject
    {
        public Color32[] colors = new Color32[400];
    }
    

    public class Configuration : ScriptableObject
    {
        static Configuration _configuration;


        public Material standartMaterial;
        public bool addStandartMaterialAutomaticly = false;

        public ColorSet colorSet;
       
        public static Configuration configuration
        {
            get
            {

                // If the asset is missing, the cache stays null, so every later access tries the
                // load again.
                if (_configuration == null)
                {
                    _configuration = Resources.Load<Configuration>("VertexPainter/configuration");
                }
                return _configuration;
            }

        }


    }
}
