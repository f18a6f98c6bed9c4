/*
 * Names the pre-authorisation kinds; None, being zero, is also this enum's default value.
 */
using System;

namespace NorriRo.Models
{
    /// <summary>
    /// Pre Authorization Types Enum
    /// </summary>
    public enum PreAuthorizationType
    {
        None,
        EstudiosEspecializados,
        Cirugia
    }
}
