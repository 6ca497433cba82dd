/*
 * Builds, for each loaded individual, the list of validation items they should be told about.
 * LoadIndividuals must run first: it creates one empty list per individual element id, a list
 * under key -1, and the two lowercased email maps. AssignErrorMessages then walks every item in
 * ValidationItemList.Instance. It sends each item to the recipients found by
 * GetRecipientsForElement, or else to the configured default addresses, or else to key -1.
 * Recipients come from up to three sources, in this order: a recent author, package assignments
 * found by walking up the parent packages, and enterprise-function mappings found by walking up
 * the parent elements through ElementMappingRegistry. Both registries are singletons created on
 * first access; Cleanup drops this one so the next access starts empty.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using EA;
using ElementHierarchy;
using HtmlAgilityPack;
using Norvimex.Environment;
using Norvimex.Validation;
using Utilities;

namespace ConnectorValidation
{
	/// <summary>
	/// Pairs an element id with the EnterpriseFunction mapped to it; that function's
	/// AssignedIndividuals are read when recipients are resolved.
	/// </summary>
	class MappedElement
	{
		private int elementId;
		private EnterpriseFunction individuals;
		internal int ElementId      { get { return elementId; }         set { elementId = value; } }
		internal EnterpriseFunction Individuals { get { return individuals; }         set { individuals = value; } }
	}

	/// <summary>
	/// Singleton list of element-to-function mappings, queried by element id through ElementLookup.
	/// </summary>
	class ElementMappingRegistry : List<MappedElement>
	{
		private static ElementMappingRegistry instance;
		internal static ElementMappingRegistry Instance
		{
			get                     {
				if (instance != null)
				{
					return instance;
				}
				// The first access creates the instance and later accesses return the same one, so
				// mappings accumulate until the process ends.
				return instance = new ElementMappingRegistry();
			}
		}

		/// <summary>
		/// Each call appends, so one element id can carry several mappings; ElementLookup groups
		/// them under that id.
		/// </summary>
		internal void AddMapping(int iElementId, EnterpriseFunction lnef)
		{
		    Add(new MappedElement()
                    {
                        ElementId = iElementId, Individuals = lnef
                    }
               );
		}

		internal System.Linq.ILookup<int, MappedElement> elementLookupCache;
		internal System.Linq.ILookup<int, MappedElement> ElementLookup
		{
			get
			{
				// The lookup is built once from the contents at first read and is never rebuilt
				// here, so mappings added after that read are not included. A missing key yields
				// an empty sequence, not an exception.
				return elementLookupCache ?? (elementLookupCache = this.ToLookup(p => p.ElementId));
			}
		}
	}

	/// <summary>
	/// Keys are individual element ids, plus DefaultRecipientKey, which collects items that no
	/// known individual receives.
	/// </summary>
	class ErrorRecipientRegistry : Dictionary<int, ValidationItemList>, ISingletonCleanup
	{
		private static ErrorRecipientRegistry instance;
		internal const int DefaultRecipientKey = -1;

		/// <summary>
		/// Both maps hold lowercased addresses and are filled only for individuals with a non-empty
		/// email.
		/// </summary>
		internal Dictionary<string, int> individualIdsByEmail;
		internal Dictionary<int, string> emailsByIndividualId;
		// Repository reference taken when the registry is created.
		private EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;

		internal ErrorRecipientRegistry()
		{
            // Registers itself under its type name with the configuration's singleton registry
            // before the maps are created.
            Configuration.SingletonRegistry.Register(this.GetType().Name, this);
            individualIdsByEmail = new Dictionary<string, int>();
			emailsByIndividualId = new Dictionary<int, string>();
		}

        public void Cleanup()
        {
            // Dropping the static reference makes the next Instance access build a new registry
            // with empty maps and a fresh repository reference.
            instance = null;
        }

        internal static ErrorRecipientRegistry Instance
		{
			get
			{
				if (instance != null)
				{
					return instance;
				}

				return instance = new ErrorRecipientRegistry();
			}
		}

		// Uses stereotype LABN_Individual to find individuals.
		internal bool LoadIndividuals()
		{
			MessageHelper.ShowInfo("Loading potential error message recipients.");
			try
			{
				// If the catalog is empty, only a message is shown; the loop then adds nothing and
				// only the default key is created.
				IndividualCatalog individuals = new IndividualCatalog(true);
				if (individuals == null || individuals.Count == 0)
				{
					string sStereotypeForIndividualPackages = Norvimex.Utilities.StereotypeNameFormatter.GetStereotypeName("LABN_Individual");
					MessageHelper.ShowInfo("Could not find any individual in catalog of individuals (set of packages with stereotype '" + sStereotypeForIndividualPackages + "').\r\n");
				}
				foreach (Individual individual in individuals)
				{
					try
					{
						// Dictionary.Add throws on a duplicate id or a duplicate lowercased email,
						// and the catch swallows it. For a second individual sharing an email, the
						// list is still created but neither email map gets its entry.
						Add(individual.ElementId, new ValidationItemList());
						if (!string.IsNullOrEmpty(individual.Email))
						{
							individualIdsByEmail.Add(individual.Email.ToLower(),  individual.ElementId);
							// Elements id's.
							emailsByIndividualId.Add(individual.ElementId,  individual.Email.ToLower());
						}
					}
					catch
					{
						// It could already exist; do nothing..
					}
				}
				// Calling LoadIndividuals a second time on the same instance makes this Add throw,
				// so that call returns false.
				Add(ErrorRecipientRegistry.DefaultRecipientKey, new ValidationItemList());
			}
			catch
			{
				return false;
			}

			// Count includes the default key, so five individuals are reported as six.
			MessageHelper.ShowInfo("  Found " + Count.ToString() + " individuals.");
			return true;
		}


		// Throwable.
		internal bool AssignErrorMessages()
		{
			MessageHelper.ShowInfo("Assigning error messages to individuals.");
            ValidationItemList allItems = ValidationItemList.Instance;  // All elements of all diagrams.
            string sDefaultEmailAddresses = ValidationConfiguration.Instance.SendTo.DefaultEmailAddresses;
            string[] asDefaultEmailAddresses = string.IsNullOrEmpty(sDefaultEmailAddresses) ? null : sDefaultEmailAddresses.Split(',');
			foreach (ValidationItemBase item in allItems)
			{
				IndividualList individuals = GetRecipientsForElement(item.SourceElement);    // Individual's id's.
				if (individuals.Count() > 0)
				{
                    foreach (Individual individual in individuals)
					{
						try
						{
							// An individual who was not loaded has no key; the
							// KeyNotFoundException sends the item to -1 instead, once for each
							// such individual.
							this[individual.ElementId].Add(item);
						}
						catch (KeyNotFoundException)
						{
							this[DefaultRecipientKey].Add(item);  // Assign to recipient individual -1, append error message.
						}
					}
                    // Items with resolved recipients never reach the default-address fallback.
                    continue;
				}

                // Default email addresses configurable; if none found, assign to -1 individual;
                // some administrator user will need to review configuration file:
                if (asDefaultEmailAddresses == null || asDefaultEmailAddresses.Length == 0)
                {
				    this[DefaultRecipientKey].Add(item);
                }
                else
                {
                    // Every id in the email map was added as a key before its email was stored, so
                    // the indexer below finds it.
                    List<int> aiIndividualIds = GetIndividualIdsByEmail(asDefaultEmailAddresses);
                    if (aiIndividualIds.Count > 0)
                    {
                        foreach (int iIndividualId in aiIndividualIds)
                        {
						    this[iIndividualId].Add(item);
                        }
                        continue;
                    }
				    // None of the default addresses belongs to a loaded individual, so the item
				    // goes to -1.
				    this[DefaultRecipientKey].Add(item);
                }
			}
			return true;
		}

        // Utility for dictionary access.
        private List<int> GetIndividualIdsByEmail(string[] asEmailAdresses)
        {
            // Ids come back in the order the addresses are given, and unknown addresses are
            // dropped. An address listed twice yields its id twice, so the caller adds the item to
            // that list twice.
            List<int> aidResults =  new List<int>();
            if (asEmailAdresses != null && asEmailAdresses.Length > 0)
            {
                foreach (string sAnEmailAddress in asEmailAdresses)
                {
                	string sLCEmailAddress = sAnEmailAddress.ToLower();
                    int iFoundValue;
                    if (individualIdsByEmail.TryGetValue(sLCEmailAddress, out iFoundValue))
                    {
                        aidResults.Add(iFoundValue);
                    }
                }
            }
            return aidResults;
        }

        /// <summary>
        /// Checks the sources in a fixed order. With FirstAvailableAlternativeOnly set, it returns
        /// after the first source that yields anyone; otherwise it concatenates all of them. For
        /// example, with a 6-month author window, an element created two months ago by a known
        /// author who has an email returns only that author.
        /// </summary>
        internal IndividualList GetRecipientsForElement(EA.Element element)
		{
			ValidationConfiguration config = ValidationConfiguration.Instance;
			IndividualList recipients = new IndividualList();   // Output..

            // (1) RECENT/LAST element author invidual assigned..
            if (config.SendTo.AuthorDuringMonthsAfterElementCreated > 0)
            {
				IndividualList recipientsByCreationTime = GetRecentAuthorAsAssignedIndividual(element, config.SendTo.AuthorDuringMonthsAfterElementCreated);
                if (recipientsByCreationTime != null && recipientsByCreationTime.Count > 0)
				{
                    recipients.AddIndividuals(recipientsByCreationTime);
                    if (config.SendTo.FirstAvailableAlternativeOnly)
                    {
                        return recipients;
                    }
				}
			}

            // (1) Individuals assigned to package and its parents..
            if (config.SendTo.PeopleAssignedToPackage)
            {
                // A PackageID of zero or less gives a null package, which yields an empty list.
                Package package = element.PackageID > 0 ? repository.GetPackageByID(element.PackageID) : null;
				IndividualList recipientsByResponsiblePackage = GetIndividualsAssignedToPackage(package);
				if (recipientsByResponsiblePackage != null && recipientsByResponsiblePackage.Count > 0)
				{
					recipients.AddIndividuals(recipientsByResponsiblePackage);
					if (config.SendTo.FirstAvailableAlternativeOnly)
					{
						return recipients;
					}
				}
            }

            // (2) Individuals assigned to enterprise functions realized in element hierarchy, if any..
            if (config.SendTo.PeopleAssignedToDomain)
            {
				IndividualList recipientsByResponsibleEF = GetIndividualsAssignedToRealizedEnterpriseFunctions(element);
				if (recipientsByResponsibleEF != null && recipientsByResponsibleEF.Count > 0)
				{
                    recipients.AddIndividuals(recipientsByResponsibleEF);
                    if (config.SendTo.FirstAvailableAlternativeOnly)
                    {
                        return recipients;
                    }
				}
            }

			return recipients;
		}// GetRecipientsForElement

		/// <summary>
		/// The element counts as recent when created after now minus the given months. With 0 the
		/// cutoff is now, so almost nothing qualifies. Authors the catalog cannot find, or who have
		/// no email, are ignored.
		/// </summary>
		public IndividualList GetRecentAuthorAsAssignedIndividual(EA.Element element, int iMaxElementAgeInMonths)
		{
			IndividualList recipients = new IndividualList();    // Output..
            if (iMaxElementAgeInMonths >= 0)
            {
				string              sAuthor         = element.Author;
				DateTime    dtElementCreation   = element.Created;
				DateTime    dtNow               = DateTime.Now;
				DateTime    dtElementOlderThan  = dtNow.AddMonths(iMaxElementAgeInMonths * -1);
				if (dtElementCreation > dtElementOlderThan)
				{
					Individual recipient = IndividualCatalog.FindByAuthor(sAuthor);
					if (recipient != null)
					{
						if (!string.IsNullOrEmpty(recipient.Email))
						{
							recipients.Add(recipient);
						}
					}
				}
			}
			return recipients;
		}

		/// <summary>
		/// Recursive search up the package tree. It returns the individuals from the nearest
		/// package that has at least one LABN_Assignment connector whose supplier resolves to an
		/// individual, and an empty list once ParentID is 0.
		/// </summary>
		public IndividualList GetIndividualsAssignedToPackage(Package package)
		{
			IndividualList recipients = new IndividualList();	// Output..

			if (package != null)
			{
				foreach (Connector conn in package.Connectors)
				{
					// The stereotype comparison is exact and case-sensitive.
					if ("LABN_Assignment".Equals(conn.Stereotype))
					{
						// FindByElementId may return null, which is skipped.
						Individual assigned = IndividualCatalog.FindByElementId(conn.SupplierID);
						if (assigned != null)
						{
							recipients.Add(assigned);
						}
					}
				}
				if (recipients.Count > 0)
				{
					return recipients;
				}
				return GetIndividualsAssignedToPackage(package.ParentID > 0 ? repository.GetPackageByID(package.ParentID) : null);
			}
			return recipients;
		}

		public IndividualList GetIndividualsAssignedToRealizedEnterpriseFunctions(EA.Element element)
		{
			// This local repository comes from the same connection as the field and shadows it
			// within the method.
			EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
			IndividualList recipients = new IndividualList();	// Output..
			EnterpriseFunction realizedEF = null;
			while (true)
			{
			    // Reset for each element so that the break below depends only on the current
			    // element's mappings.
			    realizedEF = null;
			    try
                {
                    // Individuals added from a mapping before an exception stay in the list, even
                    // when the search then moves on to the parent.
                    foreach (MappedElement p in ElementMappingRegistry.Instance.ElementLookup[element.ElementID])
                    {
                        realizedEF = p.Individuals;
                        recipients.AddIndividuals(realizedEF.AssignedIndividuals);
                    }
                }
                catch
                {
                    // Do nothing..
                }
				if (realizedEF != null)
				{
					break;
				}
				// ParentID 0 marks a top-level element, so the walk ends and returns whatever was
				// gathered.
				if (element.ParentID == 0)
				{
				    return recipients;
				}
				element = repository.GetElementByID(element.ParentID);
			}
			// The individuals gathered from all mappings in the loop are returned.
			return recipients;
		}
	}

}
