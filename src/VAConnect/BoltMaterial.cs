/*
 * Lists the bolt material grades a connection can specify.
 */
using System.Xml.Schema;

namespace IXRARIX.VAConnect
{
    public enum BoltMaterial
    {
        Group120,
        Group150,
        A307,
        Group200,
        Group144
    }
}
