/*
 * Lists the side menu choices as one enum; no member sets an explicit value.
 */
using System;

namespace NorriRo.Models
{
    /// <summary>
    /// Item Type In App Side Menu
    /// </summary>
    public enum MenuItemType
    {
        /// <summary>
        /// Profile is 0 and each later member counts up by one, so reordering shifts every value.
        /// </summary>
        Profile,
        Inicio,
        Directorio,
        Facilidades,
        Cubiertas,
        Contactenos,
        Noticias,
        ProveedoresFavoritos,
        Opciones,
        RecuperarCuenta,
        Registro,
        CerrarSesion,
        UtilizacionDetalle
    }
}
