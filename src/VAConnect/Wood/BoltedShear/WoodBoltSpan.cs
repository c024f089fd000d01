
namespace IXRARIX.VAConnect.Wood.BoltedShear
{
}
