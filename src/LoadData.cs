/*
 * Loads game assets from Unity Resources and keeps per-name caches in static fields so repeated
 * requests skip the load. LoadJson parses text assets under Json/ into JsonNode trees and caches
 * three known names. LoadMultiple loads every sprite under an Img/Multiple/ path and caches five
 * groups. The university sprite loaders load again on every call with no cache.
 */
using UnityEngine;

namespace Solleren
{
	public class LoadData
	{
		static string JSON_PATH = "Json/";
		static string UNIVERSITY_BACKGROUND_DIR = "Img/Floor/University/";
		static string UNIVERSITY_CHARACTER_DIR = "Img/Character/University/";
		static string THUMBNAIL_DIR = "Img/Multiple/";

		/// <summary>
		/// Checks the cache first. On a miss it loads and parses the asset, then stores the tree
		/// only for CoinApply, Store or Universities, so any other name is read and parsed again on
		/// every call.
		/// </summary>
		public static JsonNode LoadJson(string filename)
		{
			TextAsset textAsset = null;
			JsonNode jsonnode = null;
				
			switch (filename)
			{
				case "CoinApply":
					jsonnode = CoinApplyJson;
					break;
				case "Store":
					jsonnode = StoreJson;
					break;
				case "Universities":
					jsonnode = UniversitiesJson;
					break;
				default:
					jsonnode = null;
					break;
			}

			if (null == jsonnode)
			{
				// If the resource does not exist, textAsset is null and the next line throws.
				textAsset = Resources.Load(JSON_PATH + filename) as TextAsset; //TextAssetを読み込む
				jsonnode = JsonNode.Parse(textAsset.text);

				switch (filename)
				{
					case "CoinApply":
						CoinApplyJson = jsonnode;
						break;
					case "Store":
						StoreJson = jsonnode;
						break;
					case "Universities":
						UniversitiesJson = jsonnode;
						break;
					default:
						break;
				}

			}

			return jsonnode;
		}

		/// <summary>
		/// Each university has its own folder. For a name X this loads bg from
		/// Img/Floor/University/X/, and the two methods below load character and eye from
		/// Img/Character/University/X/. Resources.Load returns null when no sprite is found.
		/// </summary>
		public static Sprite LoadUniversityBg(string universityName)
		{
			return Resources.Load<Sprite>(UNIVERSITY_BACKGROUND_DIR + universityName + "/bg");
		}

		public static Sprite LoadUniversityCharacter(string universityName)
		{
			return Resources.Load<Sprite>(UNIVERSITY_CHARACTER_DIR + universityName + "/character");
		}

		public static Sprite LoadUniversityCharacterEye(string universityName)
		{
			return Resources.Load<Sprite>(UNIVERSITY_CHARACTER_DIR + universityName + "/eye");
		}

		public static Sprite[] LoadMultiple(string name)
		{
			Sprite[] multipleSprite = null;
			// Each name and its _Dither variant share one cache slot. After LoadMultiple("items")
			// has run, LoadMultiple("items_Dither") returns the sprites loaded from
			// Img/Multiple/items, and the reverse holds as well.
			switch (name)
			{
				case "universities":
				case "universities_Dither":
					multipleSprite = UniversityMultiple;
					break;
				case "items":
				case "items_Dither":
					multipleSprite = ItemMultiple;
					break;
				case "itemcounts":
				case "itemcounts_Dither":
					multipleSprite = ItemCountMultiple;
					break;
				case "titles":
				case "titles_Dither":
					multipleSprite = TitlesMultiple;
					break;
				case "characters":
				case "characters_Dither":
					multipleSprite = CharactersMultiple;
					break;
			}

			if (null == multipleSprite)
			{
				// Names outside the ten listed are loaded from the folder on every call, since the
				// switch below stores nothing for them.
				multipleSprite = Resources.LoadAll<Sprite>(THUMBNAIL_DIR + name);
				switch (name)
				{
					case "universities":
					case "universities_Dither":
						UniversityMultiple = multipleSprite;
						break;
					case "items":
					case "items_Dither":
						ItemMultiple = multipleSprite;
						break;
					case "itemcounts":
					case "itemcounts_Dither":
						ItemCountMultiple = multipleSprite;
						break;
					case "titles":
					case "titles_Dither":
						TitlesMultiple = multipleSprite;
						break;
					case "characters":
					case "characters_Dither":
						CharactersMultiple = multipleSprite;
						break;
				}
			}

			return multipleSprite;
		}

		static Sprite[] UniversityMultiple;
		static Sprite[] ItemMultiple;
		static Sprite[] ItemCountMultiple;
		static Sprite[] TitlesMultiple;
		static Sprite[] CharactersMultiple;

		static JsonNode CoinApplyJson;
		static JsonNode StoreJson;
		static JsonNode UniversitiesJson;
	}
}
