/*
 * Defines the enums the material state machine uses: MaterialFX states plus ShaderDetail,
 * ShaderGroup and ShaderTechnique selectors, each with None as 0.
 */
using UnityEngine;

using JaltaVan;
using System.Linq.Expressions;

namespace PelroTo.MaterialEffect
{
    public enum MaterialFX
    {
        None = 0,

        Simple,
        FadeIn,
        Normal,
        Dissolve,
        Petrifaction,
        PetrifactionOut,
        GrayModel,
        GrayModelOut,
    }

    public enum ShaderDetail
    {
        None = 0,

        Streamer,

        Count,
    }

    public enum ShaderGroup
    {
        None = 0,

        Xray,

        Hero,

        Rim,

        /// <summary>
        /// Count is 4, one past Rim; the Normal alias below shares None's value.
        /// </summary>
        Count,

        /// <summary>The plain shaders (no group prefix).</summary>
        Normal = None,
    }

    public enum ShaderTechnique
    {
        None = 0,

        Skinning,

        Count,

        /// <summary>The skinned-mesh technique under its other name.</summary>
        SMesh = Skinning,
    }
}
