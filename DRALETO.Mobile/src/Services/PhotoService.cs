/*
 * Declares an empty service class marked with the Obsolete attribute; it has no members.
 */
using System;

namespace DRALETO.Mobile.Services
{
    [Obsolete("Unused and unmaintained")]
    public class PhotoService
    {
    }
}
