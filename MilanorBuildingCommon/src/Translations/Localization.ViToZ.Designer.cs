namespace Milanor.Building.Common.Translations {
    using System;
    
    
    public partial class Localization {
        
        /// <summary>
        ///   Looks up a localized string similar to {VisitBuilding}.
        /// </summary>
        public static string VisitBuilding {
            get {
                return ResourceManager.GetString("VisitBuilding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Water.
        /// </summary>
        public static string Water {
            get {
                return ResourceManager.GetString("Water", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weather.
        /// </summary>
        public static string Weather {
            get {
                return ResourceManager.GetString("Weather", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wed.
        /// </summary>
        public static string Wed {
            get {
                return ResourceManager.GetString("Wed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wednesday.
        /// </summary>
        public static string Wednesday {
            get {
                return ResourceManager.GetString("Wednesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Week.
        /// </summary>
        public static string Week {
            get {
                return ResourceManager.GetString("Week", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weeks.
        /// </summary>
        public static string Weeks {
            get {
                return ResourceManager.GetString("Weeks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Welcome.
        /// </summary>
        public static string Welcome {
            get {
                return ResourceManager.GetString("Welcome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Welcome to EasyApp365.
        /// </summary>
        public static string WelcomeMailSubject {
            get {
                return ResourceManager.GetString("WelcomeMailSubject", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Welcome to all Building Care app...
        ///
        ///In this course you will learn how to register new buildings, create templates of lists of checks, configure the check of the list, make an inspection with built application, create and resolve jobs based on the inspections while make money to fund your adventure with the app..
        /// </summary>
        public static string WelcomeModalContent {
            get {
                return ResourceManager.GetString("WelcomeModalContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Where did the issue occur?.
        /// </summary>
        public static string WhereDidTheIssueOccur {
            get {
                return ResourceManager.GetString("WhereDidTheIssueOccur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to White Text.
        /// </summary>
        public static string WhiteText {
            get {
                return ResourceManager.GetString("WhiteText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With all Jobs completed.
        /// </summary>
        public static string WithAllJobsCompleted {
            get {
                return ResourceManager.GetString("WithAllJobsCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With consequences.
        /// </summary>
        public static string WithConsequences {
            get {
                return ResourceManager.GetString("WithConsequences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With expired date only.
        /// </summary>
        public static string WithExpiredDateOnly {
            get {
                return ResourceManager.GetString("WithExpiredDateOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With Issues.
        /// </summary>
        public static string WithIssues {
            get {
                return ResourceManager.GetString("WithIssues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without any Jobs.
        /// </summary>
        public static string WithoutAnyJobs {
            get {
                return ResourceManager.GetString("WithoutAnyJobs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without consequences.
        /// </summary>
        public static string WithoutConsequences {
            get {
                return ResourceManager.GetString("WithoutConsequences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without Issues.
        /// </summary>
        public static string WithoutIssues {
            get {
                return ResourceManager.GetString("WithoutIssues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With Urgent Jobs.
        /// </summary>
        public static string WithUrgentJobs {
            get {
                return ResourceManager.GetString("WithUrgentJobs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Order Reference.
        /// </summary>
        public static string WorkOrderReference {
            get {
                return ResourceManager.GetString("WorkOrderReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Order Reference.
        /// </summary>
        public static string WorkOrderReference_Duplicate_1_ {
            get {
                return ResourceManager.GetString("WorkOrderReference_Duplicate[1]", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Order Ref.
        /// </summary>
        public static string WorkOrderReference_Duplicate_2_ {
            get {
                return ResourceManager.GetString("WorkOrderReference_Duplicate[2]", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong Registration Number Format.
        /// </summary>
        public static string WrongRegistrationNumberFormat {
            get {
                return ResourceManager.GetString("WrongRegistrationNumberFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Year.
        /// </summary>
        public static string Year {
            get {
                return ResourceManager.GetString("Year", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yearly.
        /// </summary>
        public static string Yearly {
            get {
                return ResourceManager.GetString("Yearly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Years.
        /// </summary>
        public static string Years {
            get {
                return ResourceManager.GetString("Years", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are member of Subsciption if Type 2 you have limit of users and buildings that are configurable in options, if exceeded, system will automaticaly increase your monthly bill depending on what you have chose in Manage Subscription page..
        /// </summary>
        public static string YouAreMemberOfSubsciption {
            get {
                return ResourceManager.GetString("YouAreMemberOfSubsciption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can create new empty checklist, or proceed to creating whole from scratch by clicking new or selecting whole checklist. If in any case you dont need particular element, you can delete using the remove button..
        /// </summary>
        public static string YouCanCreateNewEmptyChecklist {
            get {
                return ResourceManager.GetString("YouCanCreateNewEmptyChecklist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can create new node by choosing type and by providing title if any, nodes are in hierarchy floor section (checklist - category - element)  so create checklist first, category 2nd and elements 3rd and so on….
        /// </summary>
        public static string YouCanCreateNewNode {
            get {
                return ResourceManager.GetString("YouCanCreateNewNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can create new user account using existing contact data but  in any case you need to provide new email address only..
        /// </summary>
        public static string YouCanCreateNewUserAccountUsingExistingContactData {
            get {
                return ResourceManager.GetString("YouCanCreateNewUserAccountUsingExistingContactData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can download empty template file from Address Book page, to the right you will find download button just click it and you will get CSV file, to populate it with your data, open it with excel removing empty rows (except headers the first ones) then save it and import the file and that will be the result..
        /// </summary>
        public static string YouCanDownloadEmptyTemplateFileFrom {
            get {
                return ResourceManager.GetString("YouCanDownloadEmptyTemplateFileFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot delete role that is being used by at least one user from the account..
        /// </summary>
        public static string YouCannotDeleteRoleThatIsBeingUsedByAtLeastOneUse {
            get {
                return ResourceManager.GetString("YouCannotDeleteRoleThatIsBeingUsedByAtLeastOneUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot set less buildings and less users than you already have..
        /// </summary>
        public static string YouCannotSetLessBuildingAndUsersThanYouAlreadyHave {
            get {
                return ResourceManager.GetString("YouCannotSetLessBuildingAndUsersThanYouAlreadyHave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cani now login.
        /// </summary>
        public static string YouCanNowLogin {
            get {
                return ResourceManager.GetString("YouCanNowLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot deactivate your own profile..
        /// </summary>
        public static string YouCantDeactivateYourself {
            get {
                return ResourceManager.GetString("YouCantDeactivateYourself", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You dont have any buildings assigned to your account, thus you cannot perform any inspections..
        /// </summary>
        public static string YouDontHaveAnyBuildingsAssignedToYourAccount {
            get {
                return ResourceManager.GetString("YouDontHaveAnyBuildingsAssignedToYourAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You dont have any floor created yet!. You create floor, then click on it to edit, it will appear on the left hand side menu list, you can create checklists hierarchy, categories, elements and so on…  Example: Toilets (floor) then Main Hall (checklist), Toilets (category) and cubicle (element).
        /// </summary>
        public static string YouDontHaveAnyFloorCreatedYetPleaseCreateOne {
            get {
                return ResourceManager.GetString("YouDontHaveAnyFloorCreatedYetPleaseCreateOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have a demo subscription.
        /// </summary>
        public static string YouHaveADemoSubscription {
            get {
                return ResourceManager.GetString("YouHaveADemoSubscription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have no new information at the moment..
        /// </summary>
        public static string YouHaveNoNewInformation {
            get {
                return ResourceManager.GetString("YouHaveNoNewInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have successfully saved report settings layout.
        /// </summary>
        public static string YouHaveSuccessfullySavedReportSettingsLayout {
            get {
                return ResourceManager.GetString("YouHaveSuccessfullySavedReportSettingsLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have unhandled attention point {0} attached to element {2}.
        /// </summary>
        public static string YouHaveUnhandledAttentionPoint {
            get {
                return ResourceManager.GetString("YouHaveUnhandledAttentionPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have unhandled attention points ({0}) attached to element {1}.
        /// </summary>
        public static string YouHaveUnhandledAttentionPoints {
            get {
                return ResourceManager.GetString("YouHaveUnhandledAttentionPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have unhandled attention point {0} attached to checklist {1}.
        /// </summary>
        public static string YouHaveUnhandledChecklistAttentionPoint {
            get {
                return ResourceManager.GetString("YouHaveUnhandledChecklistAttentionPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have unhandled attention points (X) attached to checklist {1}.
        /// </summary>
        public static string YouHaveUnhandledChecklistAttentionPoints {
            get {
                return ResourceManager.GetString("YouHaveUnhandledChecklistAttentionPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You need to fill mandatory checkpoints first!.
        /// </summary>
        public static string YouNeedToFillMandatoryCheckpointsFirst {
            get {
                return ResourceManager.GetString("YouNeedToFillMandatoryCheckpointsFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your account has been successfully created!.
        /// </summary>
        public static string YourAccountHasBeenSuccessfullyCreated {
            get {
                return ResourceManager.GetString("YourAccountHasBeenSuccessfullyCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your bought products.
        /// </summary>
        public static string YourBoughtProducts {
            get {
                return ResourceManager.GetString("YourBoughtProducts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your email.
        /// </summary>
        public static string YourEmail {
            get {
                return ResourceManager.GetString("YourEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your password.
        /// </summary>
        public static string YourPassword {
            get {
                return ResourceManager.GetString("YourPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your payment was cancelled..
        /// </summary>
        public static string YourPaymentWasCancelled {
            get {
                return ResourceManager.GetString("YourPaymentWasCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your payment was declined.
        /// 
        ///Please make sure that your card is not temporary blocked and that it has enough funds to cover our bill..
        /// </summary>
        public static string YourPaymentWasDeclined {
            get {
                return ResourceManager.GetString("YourPaymentWasDeclined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your previously added checkpoints.
        /// </summary>
        public static string YourPreviouslyAddedCheckpoints {
            get {
                return ResourceManager.GetString("YourPreviouslyAddedCheckpoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your purchase is definite and cannot be withdrawn..
        /// </summary>
        public static string YourPurchaseIsDefiniteAndCannotBeWithdrawn {
            get {
                return ResourceManager.GetString("YourPurchaseIsDefiniteAndCannotBeWithdrawn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your subscripion is expired.
        /// </summary>
        public static string YourSubscripionIsExpired {
            get {
                return ResourceManager.GetString("YourSubscripionIsExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your subscription has expired.
        /// </summary>
        public static string YourSubscriptionHasExpired {
            get {
                return ResourceManager.GetString("YourSubscriptionHasExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your subscription is valid only for.
        /// </summary>
        public static string YourSubscriptionIsValidOnlyFor {
            get {
                return ResourceManager.GetString("YourSubscriptionIsValidOnlyFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your subscription will be valid until.
        /// </summary>
        public static string YourSubscriptionWillBeValidUntil {
            get {
                return ResourceManager.GetString("YourSubscriptionWillBeValidUntil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your subscription will expire in {0} days.
        /// </summary>
        public static string YourSubscriptionWillExpireInDays {
            get {
                return ResourceManager.GetString("YourSubscriptionWillExpireInDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your subscription will expire today.
        /// </summary>
        public static string YourSubscriptionWillExpireToday {
            get {
                return ResourceManager.GetString("YourSubscriptionWillExpireToday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your subscription will expire tomorrow.
        /// </summary>
        public static string YourSubscriptionWillExpireTomorrow {
            get {
                return ResourceManager.GetString("YourSubscriptionWillExpireTomorrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You will recieve an email with the invoice..
        /// </summary>
        public static string YouWillReceiveAnEmailWithTheInvoice {
            get {
                return ResourceManager.GetString("YouWillReceiveAnEmailWithTheInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zipcode.
        /// </summary>
        public static string Zipcode {
            get {
                return ResourceManager.GetString("Zipcode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zipcode: {0} name is changed to: {1}.
        /// </summary>
        public static string ZipcodeNameIs {
            get {
                return ResourceManager.GetString("ZipcodeNameIs", resourceCulture);
            }
        }
    }
}
