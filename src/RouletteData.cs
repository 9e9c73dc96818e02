/*
 * Inspector-edited roulette wheel settings: sector count, the arrow's start and active spin
 * speeds, its slow-down and stop time, the delay between skin previews, the coin cost of a spin
 * and the total skin count.
 */
using UnityEngine;

public class RouletteData : ScriptableObject
{
    [Header("количество секторов в рулетке")]
    public int SectorsCount;

    [Header("стартовая угловая скорость вращения стрелки")]
    public float ArrowStartAngularSpeed;

    [Header("скорость ващения стрелы во время выбора")]
    public float ArrowActiveAngularSpeed;

    [Header("коэффицент замедления стрелки во время выбора")]
    public float ArrowAngularDrag;

    [Header("время, за которое стрела полность останавливается")]
    public float RotationStopTime;

    [Header("задержка между показами скинов на рулетке")]
    public float ShowSkinDelay;

    [Header("сколько стоит вращать колесо")]
    public int RotationCost;

    /// <summary>
    /// This header only labels a section in the inspector; the field it sits above is the one
    /// below.
    /// </summary>
    [Header("ОБЩИЕ ДАННЫЕ")] // total data

    [Header("сколько сейчас всего скинов")]
    public int CurrentSkinsCount;
}
