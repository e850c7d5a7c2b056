/*
 * Inherits all behaviour from DRDecorateFadeBase; Unity adds a TweenAlpha and a UITexture
 * alongside it.
 */
using UnityEngine;

[RequireComponent(typeof(TweenAlpha))]
[RequireComponent(typeof(UITexture))]
public class DRDecorateTextureFade : DRDecorateFadeBase
{
}
