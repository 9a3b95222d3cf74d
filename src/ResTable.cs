/*
 * A resource type enum and a string-keyed table interface that reads cells by row key and column
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ResType
{
	Model,
	Mat,
	Tex,
	Action,
	Fx,
	Sound,
};

public interface IResTable
{
	string[] GetCol(string columnName);
	string Get(string key, string columnName);
	/// <summary>
	/// Because of params, callers can list any number of column names directly.
	/// </summary>
	string[] GetRow(string key, params string[] columnName);
	string[] GetRowAll(string key);
	bool GetRowAll(string key, List<string> row, List<string> colNameOfRow);
	bool HasKey(string key);
}
