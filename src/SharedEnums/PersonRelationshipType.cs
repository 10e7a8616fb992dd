/*
 * Guardian relationship kinds. The members have no explicit values, so they are numbered 0 to 27
 * in declared order.
 */
namespace DALRIVIK.Lead.HHLPSS.SharedEnums
{
    /// <summary>
    /// A guardian's relationship to the patient.
    /// </summary>
    public enum PersonRelationshipType
    {
        /// <summary>
        /// AdoptedFather is 0, Mother 15 and Uncle 27. Inserting or reordering a member renumbers
        /// everything after it, changing what stored GuardianNameDTO.Relationship numbers mean.
        /// </summary>
        AdoptedFather,
        AdoptedMother,
        Aunt,
        Brother,
        BrotherTwin,
        Cousin,
        Daughter,
        Father,
        FosterFather,
        FosterMother,
        Guardian,
        GrandFatherMaternal,
        GrandFatherPaternal,
        GrandMotherMaternal,
        GrandMotherPaternal,
        Mother,
        Neighbor,
        NextofKin,
        OtherFamilialRelation,
        OtherMaternalRelation,
        OtherNonfamilialRelation,
        OtherPaternalRelation,
        Other,
        Sister,
        SisterTwin,
        SocialWorkerStatePersonnel,
        Son,
        Uncle
    }
}
