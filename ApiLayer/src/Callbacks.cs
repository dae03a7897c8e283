/*
 * Declares shared types: three category kinds, a string-keyed int and string preference store, and
 * three callback signatures that report points or percentages with tags.
 */
namespace ApiLayer
{
    public enum CategoryType{
		Personal, Professional, Physical
	}

	public interface IPref
	{
		void PutInt(string key, int value);
		int GetInt(string key);
		void PutString(string key, string value);
		string GetString(string key);
	}

	public delegate void OnSituationCallback(string percent, string tag, string subTag);

	public delegate void OnPointSectionCallback (double point, string tag);

	public delegate void OnTodaySectionCallback (double point,string percentage, string tag, string pTag);
}
