/*
 * An empty class; only its type can be used.
 */
namespace Zalvotia.Ics.Face.Localization;

public class FaceResource;
