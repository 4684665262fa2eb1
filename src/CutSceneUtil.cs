/*
 * Loads text assets from Resources and splits them into cut-scene tables, document pages and
 * item-detail lists. Cut-scene text is split into lines, each line into comma cells, and each cell
 * into a key ending in its first colon followed by underscore-separated values, giving rows of
 * cells of strings. Both cut-scene methods parse the same way and differ only in where the text
 * comes from.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public static class CutSceneUtil {

	private static string[] newLine = new string[]{ "\n" };
	private static string[] comma = new string[]{ "," };
	private static string colon = ":";
	private static string[] underbar = new string[]{ "_" };
    private static string[] documentPage = new string[] { "|||\r\n" };

	public static List<List<List<string>>> GetCutSceneData(string name) {
		List<List<List<string>>> data = new List<List<List<string>>>();

		TextAsset textAsset = null;
        // Names containing GENERAL or COMBINATION load straight from CutScenes/, and any other
        // name loads from a folder named after the active scene.
        if (name.IndexOf("GENERAL") != -1 || name.IndexOf("COMBINATION") != -1) {
			textAsset = (TextAsset)Resources.Load("CutScenes/" + name);
		} else {
			textAsset = (TextAsset)Resources.Load("CutScenes/" + SceneManager.GetActiveScene().name + "/" + name);
		}
        
		// Splitting is on "\n" alone, so with CRLF text a trailing "\r" stays in the last cell of
		// each line; empty lines and empty cells are dropped.
		string[] lines = textAsset.text.Split(newLine, System.StringSplitOptions.RemoveEmptyEntries);

		for (int i = 0; i < lines.Length; i++) {
			List<string> column = new List<string>();
			column.AddRange(lines[i].Split(comma, System.StringSplitOptions.RemoveEmptyEntries));

			List<List<string>> row = new List<List<string>>();

			for (int j = 0; j < column.Count; j++) {
				List<string> entry = new List<string>();
				string cell = column[j];
				int startIndex = 0;

				//まずは変数名→値の前までの文字列を取得
				int index = cell.IndexOf(colon) + 1;
				string key = cell.Substring(startIndex, index - startIndex);
				entry.Add(key);

				//次に値の文字列を取得（アンダーバーで区切られている想定。区切られていない場合は、startIndexからの文字列が自動で入る）
				startIndex = index;
				string valueText = cell.Substring(startIndex);

				entry.AddRange(valueText.Split(underbar, System.StringSplitOptions.RemoveEmptyEntries));

				row.Add(entry);
			}
			data.Add(row);
		}

		return data;
	}

	//バージョン違い
	public static List<List<List<string>>> GetCutSceneData_String(string txt) {
		List<List<List<string>>> data = new List<List<List<string>>>();

		string[] lines = txt.Split(newLine, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++) {
			List<string> column = new List<string>();
			column.AddRange(lines[i].Split(comma, System.StringSplitOptions.RemoveEmptyEntries));

			List<List<string>> row = new List<List<string>>();
			for (int j = 0; j < column.Count; j++) {
				List<string> entry = new List<string>();
				string cell = column[j];
				int startIndex = 0;

				//まずは変数名→値の前までの文字列を取得
				int index = cell.IndexOf(colon) + 1;
				string key = cell.Substring(startIndex, index - startIndex);
				entry.Add(key);

				//次に値の文字列を取得（アンダーバーで区切られている想定。区切られていない場合は、startIndexからの文字列が自動で入る）
				startIndex = index;
				string valueText = cell.Substring(startIndex);

				entry.AddRange(valueText.Split(underbar, System.StringSplitOptions.RemoveEmptyEntries));

				row.Add(entry);
			}
			data.Add(row);
		}

		return data;
	}

	public static string[] GetDocumentData(string name) {
		TextAsset textAsset = (TextAsset)Resources.Load("CutScenes/Document/" + name);

		// Pages are separated by "|||" plus CRLF, and empty pages are dropped.
		return textAsset.text.Split(documentPage, System.StringSplitOptions.RemoveEmptyEntries);
	}

	public static List<string> GetItemDetailText(string value) {
		List<string> itemDetailText = new List<string>();
		// Empty pieces are removed, so "a__b" gives ["a", "b"].
		itemDetailText.AddRange(value.Split(underbar, System.StringSplitOptions.RemoveEmptyEntries));
		return itemDetailText;
	}
}
