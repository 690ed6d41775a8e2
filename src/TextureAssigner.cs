/*
 * Applies a texture from Textures whose Index_According_To_Prefs matches a saved index. Vehicle
 * assigners use the saved bike index and texture the bike parts; other assigners use the character
 * index and texture the character meshes. For vehicles it first shows the Bike1 or the Bike2 part
 * set, hides the other, and textures only the shown set. Only the first matching entry is used;
 * with no match, no texture changes.
 */
using UnityEngine;
using GameBase;

/// <summary>
/// Pairs a texture with the saved selection index it belongs to, so the array order need not match
/// the indices.
/// </summary>
[System.Serializable]
public class Texture_Entity
{
    public Texture texture;
    public int Index_According_To_Prefs;
}

public class TextureAssigner : MonoBehaviour
{


    public Texture_Entity[] Textures;
    public MeshRenderer[] Bike1Parts;
    public MeshRenderer[] Bike2Parts;
    public SkinnedMeshRenderer[] CharacterMeshes;
    public bool IsVehicleAssigner = true;



    public void AssignTextureToBike(bool Bike1 = true)
    {
        bool done = false;
        int _prefidx = IsVehicleAssigner ? (UserPrefs.CurrentBikeIndex) : (UserPrefs.CurrentCharacterIndex);

        if (IsVehicleAssigner)
        {
            // Bike2Parts is indexed by Bike1Parts' length, so it needs at least as many entries.
            for (int i = 0; i < Bike1Parts.Length; i++)
            {
                Bike1Parts[i].gameObject.SetActive(Bike1);
                Bike2Parts[i].gameObject.SetActive(!Bike1);
            }

            for (int i = 0; i < Textures.Length; i++)
            {
                // The done flag stops the search after the first match, so duplicate indices
                // further on are ignored.
                if (done == true)
                    break;
                if (Textures[i].Index_According_To_Prefs == _prefidx)
                {

                    if (Bike1)
                    {
                        foreach (var item in Bike1Parts)
                        {
                            // Accessing material gives this renderer its own material instance, so
                            // other users of the shared material keep their texture.
                            item.material.mainTexture = Textures[i].texture;
                        }
                    }
                    else
                    {
                        foreach (var item in Bike2Parts)
                        {
                            item.material.mainTexture = Textures[i].texture;
                        }
                    }

                    done = true;
                }

            }
        }
        else
        {
            for (int i = 0; i < Textures.Length; i++)
            {
                if (done == true)
                    break;
                if (Textures[i].Index_According_To_Prefs == _prefidx)
                {
                    foreach (var item in CharacterMeshes)
                    {
                        item.material.mainTexture = Textures[i].texture;
                    }
                    done = true;
                }

            }
        }
    }


}
