/*
 * Plain prize entry that pairs an integer value with its type.
 */
using System;
public class ProgressiveBonusPrizeModel
{
    public int Value;
    public ProgressiveBonusPrizeModelType Type;
}
