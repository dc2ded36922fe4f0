/*
 * Picks one of nine floor textures at random on start, puts it on this object's mesh material, and
 * plays music chosen by the same index, so the order of the name array decides which track goes
 * with each texture.
 */
using UnityEngine;

namespace Alvimex
{
    public class Grounds : MonoBehaviour
    {
        readonly string _basePath = "Imagenes/Backgrounds/";
        readonly string[] _groundsPaths = {
            "Concrete1", "Concrete2", "Concrete3",
            "marble1", "marble2", "marble3",
            "Wood1", "Wood3", "Wood4"
        };

        static void PlayMusicWithSelectedGround(int Position)
        {
            // Each block of three consecutive indices shares one track, and an index above 8 plays
            // nothing.
            switch (Position)
            {
                case 0:
                case 1:
                case 2: Sonido.Instance.PlayMusic(SONIDO_NOMBRE.CITY_MUSIC); break;
                case 3:
                case 4:
                case 5: Sonido.Instance.PlayMusic(SONIDO_NOMBRE.BAR_MUSIC); break;
                case 6:
                case 7:
                case 8: Sonido.Instance.PlayMusic(SONIDO_NOMBRE.PARK_MUSIC); break;
            }
        }

        private void Start()
        {

            // The int overload of Random.Range excludes the maximum, so Position runs from 0 to 8.
            int Position = Random.Range(0, _groundsPaths.Length);
            Texture Image = Resources.Load<Texture>(_basePath + _groundsPaths[Position]);

            Material GroundMaterial = GetComponent<MeshRenderer>().material;
            GroundMaterial.SetTexture("_MainTex", Image);
            GroundMaterial.SetTexture("_ParallaxMap", Image);

            PlayMusicWithSelectedGround(Position);
        }
    }
}
