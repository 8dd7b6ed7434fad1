// Stand-in for the JSONObject asset: the type only, as src declares fields of it and calls none of its members.
public class JSONObject
{
}
