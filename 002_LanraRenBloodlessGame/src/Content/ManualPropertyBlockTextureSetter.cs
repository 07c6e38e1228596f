/*
 * On Awake, assigns texture to the shader property named id on this object's Renderer through a
 * MaterialPropertyBlock, leaving the shared material unchanged.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class ManualPropertyBlockTextureSetter : MonoBehaviour
    {
        public string id = "_NormalMap";
        public Texture texture;

        Renderer rend;
        MaterialPropertyBlock propertyBlock;

        void Awake()
        {
            rend = GetComponent<Renderer>();
            propertyBlock = new MaterialPropertyBlock();
            propertyBlock.SetTexture(id, texture);
            rend.SetPropertyBlock(propertyBlock);
        }
    }
}
