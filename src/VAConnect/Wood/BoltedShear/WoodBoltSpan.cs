using IXRARIX.Core.Geometry;
using HasId = IXRARIX.VAConnect.IDManager<int, int>.HasId;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.DrawGeometry;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
}
