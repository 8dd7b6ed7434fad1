/// <summary>
/// The content database's identity: version from CONFIG, hash = MD5 of the file.
/// </summary>
public class ConnectDataModel
{
	public string hash, assetUrl;
	public int version;
}
