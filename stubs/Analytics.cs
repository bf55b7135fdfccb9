/*
 * Stand-in for the analytics service that LevelManager holds a field of and never calls.
 */
public class Analytics { }
