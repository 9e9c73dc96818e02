/*
 * Inspector-edited movement tuning for the player. It covers jump timing and force, gravity and
 * drag coefficients, speed caps and end-of-run scale and position factors. It also sets an energy
 * bar that refills at a set speed and is spent on each forward dash.
 */
using UnityEngine;

public class PlayerData : ScriptableObject
{
    [Header("задержка между прыжками")]
    public float JumpDelay;

    [Header("вертикальная сила прыжка")]
    public float JumpForce;

    [Header("максимальная вертикальная скорость")]
    public float MaximumJumpForce;

    [Header("горизонтальная скорость прыжка")]
    public float JumpSpeed;

    [Header("продолжительность полета в прыжке")]
    public float JumpFlightDuration;

    [Header("продолжительность ускорения в прыжке")]
    public float JumpMovementDuration;

    [Header("коэффицент гравитации")]
    public float GravityScale;

    [Header("коэффицент торможения")]
    public float LinearDrag;

    [Header("максимальная скорость игрока")]
    public float MaximumSpeed;

    [Header("финальный коэффицент сжатия")]
    public float FinalScaleCoefficent;

    [Header("финальный коэффицент позиции")]
    public float FinalPositionCoefficent;

    /// <summary>
    /// Refill speed and per-dash cost together set how often the player can dash; for example, a
    /// cost of 20 against a refill of 10 means two time units to earn back one dash.
    /// </summary>
    [Header("скорость восстановления бара энергии")]
    public float PowerBarRestoringSpeed;

    [Header("сколько энергии отнимает один рывок вперед")]
    public float PowerCostPerOneMove;
}
