/*
 * Holds one level entry read from the level JSON, plus the mapping from subject names in that JSON
 * to subject numbers. JsonUtility fills public fields by matching their names to JSON keys, so
 * renaming a field stops its key from loading and the field keeps its default. The numeric value
 * of a SubjectType is also used directly as an icon index: LevelDetail_IconScript casts the result
 * of GetSubjectFromString to int to pick a sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



[Serializable]
public class JsonLevelData
{
	
	
	public enum GameType{ sort, match, identify };


	/// <summary>
	/// Values are positional: actor is 0 and video_games is 18, so inserting or reordering a member
	/// shifts every later number and changes which icon each subject gets.
	/// </summary>
	public enum SubjectType
	{ 
		actor,
		art,
		business,
		celebrity,
		cooking,
		engineering,
		geography,
		history,
		literature,
		military,
		movies,
		music,
		nature,
		politics,
		science,
		singer,
		sport,
		television,
		video_games,

		//Showbiz
		action = 19,
		actors,
		albums,
		awards,
		bands,
		behindscenes,
		boxoffice,
		celebrity_sb,
		charthits,
		classicmovies,
		comedy,
		comics,
		crewcredits,
		drama,
		family,
		makingof,
		romance,
		scifi,
		tv,
		videogames,
		worldcinema,
		stage
	}

	public int questionid;
	public string gametype;
	public string subject;
	public int level;
	public int game;
	public string ordercue;	//For games that sort words, this gives a few letters so player can find
	public string listreverse; //for end of list games The top and bottom swap places at specific levels to make sure list is completed
	public string leveltheme; //Optional holiday/festival theme
	public string question; // text
	public string unit;
	/// <summary>
	/// Only items 1 to 10 carry a second data field; items 11 to 20 have just a name and one data
	/// string.
	/// </summary>
	public string item1;
	public string item1data;
	public string item1data2;
	public string item2;
	public string item2data;
	public string item2data2;
	public string item3;
	public string item3data;
	public string item3data2;
	public string item4;
	public string item4data;
	public string item4data2;
	public string item5;
	public string item5data;
	public string item5data2;
	public string item6;
	public string item6data;
	public string item6data2;
	public string item7;
	public string item7data;
	public string item7data2;
	public string item8;
	public string item8data;
	public string item8data2;
	public string item9;
	public string item9data;
	public string item9data2;
	public string item10;
	public string item10data;
	public string item10data2;
	public string item11;
	public string item11data;
	public string item12;
	public string item12data;
	public string item13;
	public string item13data;
	public string item14;
	public string item14data;
	public string item15;
	public string item15data;
	public string item16;
	public string item16data;
	public string item17;
	public string item17data;
	public string item18;
	public string item18data;
	public string item19;
	public string item19data;
	public string item20;
	public string item20data;

	public int unlockgoal;



	static Dictionary<string, int> acl;
	#region Public Methods




	/// <summary>
	/// Converts a string from a loaded JSon file into a SubjectType in the same manner that the XML loading method used to.
	/// </summary>
	/// <returns>The string to subject type.</returns>
	/// <param name="subjectName">Subject name.</param>
	static public SubjectType GetSubjectFromString(string subjectName)
	{

		// Matching is exact and case-sensitive. "Celebrities" maps to celebrity (3), while
		// "Celebrity" maps to the separate celebrity_sb (26).
		switch (subjectName)
		{

		// "Actors" resolves by game selection: when globals.selected_game is 2 it gives actors
		// (20), otherwise actor (0).
		case "Actors": if (globals.selected_game == 2) return SubjectType.actors; else return SubjectType.actor;
		case "Art": return SubjectType.art;
		case "Business": return SubjectType.business;
		case "Celebrities": return SubjectType.celebrity;
		case "Cooking": return SubjectType.cooking;
		case "Engineering": return SubjectType.engineering;
		case "Geography": return SubjectType.geography;
		case "History": return SubjectType.history;
		case "Literature": return SubjectType.literature;
		case "Armed Forces": return SubjectType.military;
		case "Movies": return SubjectType.movies;
		case "Music": return SubjectType.music;
		case "Nature": return SubjectType.nature;
		case "Politics": return SubjectType.politics;
		case "Science": return SubjectType.science;
		case "Musicians": return SubjectType.singer;
		case "Sport": return SubjectType.sport;
		case "Television": return SubjectType.television;
		case "Toys & Games": return SubjectType.video_games;

		//Showbiz
		case "Action": return SubjectType.action;
		case "Albums": return SubjectType.albums;
		case "Awards": return SubjectType.awards;
		case "Bands and Artists": return SubjectType.bands;
		case "Behind the Scenes": return SubjectType.behindscenes;
		case "Box Office": return SubjectType.boxoffice;
		case "Celebrity": return SubjectType.celebrity_sb;
		case "Chart Hits": return SubjectType.charthits;
		case "Classic Movies": return SubjectType.classicmovies;
		case "Comedy": return SubjectType.comedy;
		case "Comics": return SubjectType.comics;
		case "Crew Credits": return SubjectType.crewcredits;
		case "Drama": return SubjectType.drama;
		case "Family": return SubjectType.family;
		case "Making Of...": return SubjectType.makingof;
		case "Romance": return SubjectType.romance;
		case "Sci Fi & Fantasy & Horror": return SubjectType.scifi;
		case "TV": return SubjectType.tv;
		case "Video Games": return SubjectType.videogames;
		case "World Cinema": return SubjectType.worldcinema;
		case "Stage": return SubjectType.stage;
			
		// Any unlisted name, including a null string (a C# switch sends null to default), falls
		// back to actor (0), so a misspelt subject shows the first icon rather than failing.
		default:
			{
				// may as well assign a value before any problems occur
				return SubjectType.actor;
			}
		}
	}

	

	#endregion

}
