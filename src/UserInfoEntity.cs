/*
 * Plain serializable list of user rows with name, id, avatar URL, level and an IsMe flag. Unlike
 * the other entity lists, it is not a ScriptableObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserInfoEntity
{
    public List<Param> Params;

    public UserInfoEntity()
    {
        Params = new List<Param>();
    }

    [Serializable]
    public class Param
    {
        public string Name;

        public string FirstName;
        public string UserId;
        public string UrlAvatar;
        public int CurrentLevel;

        public bool IsMe;
    }
}
