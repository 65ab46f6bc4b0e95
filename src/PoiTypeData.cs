/*
 * A POI type node carrying only the shared NodeData fields: id, title and timestamp.
 */
using Newtonsoft.Json;

using Calsazo.Media.Data;

public class PoiTypeData : NodeData
{
}
