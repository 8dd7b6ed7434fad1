using System;

/// <summary>
/// Loads one content row and hands it to a callback; a missing row is logged and not handed on.
/// </summary>
public static class DataModelQueue
{
	public static void GetSingleOld<T>(string id, Action<T> done) where T : BaseDataModel, new()
	{
		T model = DMAccessManager.instance.GetSingle<T>(id);
		if (model == null)
		{
			return;
		}
		done(model);
	}
}
