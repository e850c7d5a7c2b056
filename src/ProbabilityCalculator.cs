/*
 * Random draws: a pass/fail test from a probability, and weighted selection of a key from a
 * dictionary of int or float weights.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ProbabilityCalculator
{
    /// <summary>
    /// 抽選テスト
    /// </summary>
    /// <param name="percent">確率</param>
    public static bool DetectFromPercent (float percent)
    {
        // The input is scaled by 100, so 0.25 means 25 percent; the range then grows tenfold per
        // decimal digit of that number, e.g. 0.125 becomes 12.5, one digit, range 0 to 1000 and
        // threshold 125.
        percent = percent * 100;

        int decimalPointCount = 0;    //小数点以下の桁数

        int indexOfDecimalPoint = percent.ToString().IndexOf('.');    //小数点のインデックスを取得

        if (0 < indexOfDecimalPoint)
        {
            decimalPointCount = percent.ToString().Split('.')[1].Length;
        }

        int negaCountToTime = (int)Mathf.Pow(10, decimalPointCount);

        int maxProbabilityValue = 100 * negaCountToTime;    //最大値

        int currentProbabilityValue = (int)(negaCountToTime * percent);    //percentの値を最大値の範囲内に収める

        // Int Random.Range excludes its upper bound, so 25 of the 100 values 0 to 99 pass for 25
        // percent.
        return UnityEngine.Random.Range(0, maxProbabilityValue) < currentProbabilityValue;    //percentの数値以下ならtrue
    }

    /// <summary>
    /// 素となるdictを元に抽選
    /// </summary>
    public static T DetermineFromDict<T>(Dictionary<T, int> targetDict)
    {
        //int型からfloat型に変換
        Dictionary<T, float> floatDict = new Dictionary<T, float>();
        foreach (KeyValuePair<T, int> pair in targetDict)
        {
            floatDict.Add(pair.Key, (float)pair.Value);
        }

        //変換したdictを使って抽選
        return DetermineFromDict <T>(floatDict);
    }

    /// <summary>
    /// 素となるdictを元に抽選
    /// </summary>
    public static T DetermineFromDict<T>(Dictionary<T, float> targetDict)
    {
        //値の合計値を求める
        float sum = 0;
        foreach (float value in targetDict.Values)
        {
            sum += value;
        }

        //ランダムな値を求める
        float randomValue = UnityEngine.Random.Range(0f, sum);

        //ランダムな値がどの項目に属しているか確認
        foreach (KeyValuePair<T, float> pair in targetDict)
        {
            // Weights {A:1, B:3} and draw 2.5: 2.5 - 1 = 1.5, then 1.5 - 3 = -0.5, so B is chosen;
            // larger weights cover proportionally more of the range.
            randomValue -= pair.Value;
            if (randomValue < 0)
            {
                return pair.Key;
            }
        }

        //dictからランダムに抽出できなかったときの処理、ここに来たらやばい
        Debug.LogError("抽選ができませんでした");

        //型を判定する適当な値を取得して
        List<T> keyArray = new List<T>(targetDict.Keys);

        //返す
        return keyArray[0];
    }
}
