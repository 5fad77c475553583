using System;
using System.Collections.Generic;
using Nyanko;

/// <summary>
/// Common fields on every server response; T is the concrete model, so Serialize writes the derived
/// type.
/// </summary>
[Serializable]
public class BaseModel<T> where T : BaseModel<T>
{
    public List<string> error;

    public List<string> clearCache;

    public string message;

    public int maintenance;

    public int id;

    /// <summary>
    /// このクラス情報からjsonに変換を行う
    /// </summary>
    /// <returns>
    /// jsonオブジェクト
    /// </returns>
    public string Serialize()
    {
        return JSONSerializer.Serialize(this as T);
    }

    /// <summary>
    /// 汎用エラーがあるかどうかを返す
    /// </summary>
    /// <returns>
    /// エラーがある：true
    /// エラーがない：false
    /// </returns>
    public bool IsError()
    {
        return (error != null && error.Count > 0);
    }

    public ErrorCode GetErrorCode()
    {
        if (IsError())
        {
            // The first error string must parse as an integer, or int.Parse throws.
            return (ErrorCode)int.Parse(error [0]);
        }
        
        return ErrorCode.NON_ERROR;
    }

    public bool IsError(HTTPLogicError errorCode)
    {
        // Enum names are matched without the "ERROR_" prefix, so ERROR_12 matches the error code
        // "12".
        string code = errorCode.ToString().Replace("ERROR_", string.Empty);
        return (error != null && error.Count > 0 && error.Contains(code));
    }

    public string GetErrorMessage(HTTPLogicError erroCode)
    {
        return erroCode.ToString();
    }

    public virtual void UpdateCache()
    {
    }

    public virtual void Remove(int id)
    {
    }

}
