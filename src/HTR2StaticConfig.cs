/*
 * Empty subclass of FuzzNetStaticConfig; it adds no members.
 */
using FuzzNet;

public class HTR2StaticConfig : FuzzNetStaticConfig<HTR2StaticConfig>
{
}
