/*
 * Carries a license error message that the license dialog shows unchanged.
 */
using System;

namespace FishingBot
{
    internal sealed class LicenseException(string message) : Exception(message);
}
